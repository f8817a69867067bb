/*
 * Fetches three leaderboards from a score server, uploads the player's score, and keeps a local
 * best in PlayerPrefs. Start chains the global, daily and weekly downloads, with each result
 * handler starting the next request. Start also retries an upload left pending by a failed earlier
 * post. SaveOnlineHighScore only stores the values and raises a flag, and Update starts the post
 * coroutine on the next frame. The post sends the score in the query string with an RSA-encrypted
 * token header; on a network error it saves the score and name so the next Start tries again.
 */
using UnityEngine;
using System.Collections;

using JsonFx.Json;
using System;
using System.Text;
using System.Security.Cryptography;

public class HighScoreAPI : MonoBehaviour {

	public string level = "1";

	public string serverUrl = "http://scores.example";

	/// <summary>
	/// Set by SaveOnlineHighScore and cleared by Update right after it starts a post, so each call
	/// leads to one upload.
	/// </summary>
	private bool postScoresToServer = false;

	private string saveUserName;
	private int saveScore;
	private int saveLevel;

	// Use this for initialization
	void Start () {
		postScoresToServer = false;
		StartCoroutine(DownloadHighScoresOnline());

		bool upload = PlayerPrefs.GetInt("UploadHighScore", 0) == 1 ? true : false;
		if (upload) {
			// saveScore is still 0 here, so 0 is the default when the key is missing.
			int savedScore = PlayerPrefs.GetInt("UploadHighScoreScore", saveScore);
			string savedScoreName = PlayerPrefs.GetString("UploadHighScoreName", "Player");

			SaveOnlineHighScore(savedScoreName, savedScore);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (postScoresToServer) {
			StartCoroutine(PostHighScoreOnline());
			postScoresToServer = false;
		}
	}

	#region JSON Structures
	
	public class User
	{
		public int Id {
			get; 
			set;
		}
		public string Name {
			get; 
			set;
		}
		public string RealName {
			get; 
			set;
		}
		public string Location {
			get; 
			set;
		}
		public string Latitude {
			get; 
			set;
		}
		public string Longitude {
			get; 
			set;
		}
		public string Email {
			get; 
			set;
		}
		public string Platform {
			get; 
			set;
		}
		public string LiveId {
			get; 
			set;
		}
	}
	
	public class Game
	{
		public int Id {
			get; 
			set;
		}
		public string Name {
			get; 
			set;
		}
		public string Version {
			get; 
			set;
		}
		public string Platform {
			get; 
			set;
		}
	}

	/// <summary>
	/// Element type that JsonFx fills from each leaderboard response; an empty instance is also
	/// serialized as the post body.
	/// </summary>
	public class HighScore
	{
		public int Id {
			get; 
			set;
		}
		public int Level {
			get; 
			set;
		}
		public int Difficulty {
			get; 
			set;
		}
		public int ScoreInt {
			get; 
			set;
		}
		public float ScoreFloat {
			get; 
			set;
		}
		public string Name {
			get; 
			set;
		}
		public string PublishDate {
			get; 
			set;
		}
		public string Extra {
			get; 
			set;
		}
		public int GameId {
			get; 
			set;
		}
		public int UserId {
			get; 
			set;
		}
	}
	#endregion
	
	private string gameId = "173";
	/// <summary>
	/// True from the start of the global download until its result is parsed; the daily and weekly
	/// requests don't touch it.
	/// </summary>
	private bool loading = false;
	
	private HighScore[] highScoresResult;
	private HighScore[] highScoresResultDaily;
	private HighScore[] highScoresResultWeekly;
	public bool IsLoading() {
		return loading;
	}

	IEnumerator DownloadHighScoresOnline()
	{
		loading = true;
		string url = serverUrl + "/api/highscores?game=" + gameId + "&level=1&timeframe=global&json=true";
		
		using (var www = new WWW(url))
		{
			while (!www.isDone)
				yield return null;
			
			// On a network error an empty string goes to the parser instead of the response body.
			DownloadHighScoresResult(www.error == null ? www.text : "");
		}
	}
	
	/// <summary>
	/// Stores the global list and then starts the daily download, so the three requests run one
	/// after another, not at once.
	/// </summary>
	void DownloadHighScoresResult(string rawJson)
	{
		highScoresResult = JsonReader.Deserialize<HighScore[]>(rawJson);
		loading = false;
		
		StartCoroutine(DownloadHighScoresOnlineDaily());
	}

	IEnumerator DownloadHighScoresOnlineDaily()
	{
		string url = serverUrl + "/api/highscores?game=" + gameId + "&level=1&timeframe=daily&json=true";
		
		using (var www = new WWW(url))
		{
			while (!www.isDone)
				yield return null;
			
			DownloadHighScoresResultDaily(www.error == null ? www.text : "");
		}
	}
	
	void DownloadHighScoresResultDaily(string rawJson)
	{
		highScoresResultDaily = JsonReader.Deserialize<HighScore[]>(rawJson);

		StartCoroutine(DownloadHighScoresOnlineWeekly());
	}

	IEnumerator DownloadHighScoresOnlineWeekly()
	{
		string url = serverUrl + "/api/highscores?game=" + gameId + "&level=1&timeframe=weekly&json=true";
		
		using (var www = new WWW(url))
		{
			while (!www.isDone)
				yield return null;
			
			DownloadHighScoresResultWeekly(www.error == null ? www.text : "");
		}
	}
	
	void DownloadHighScoresResultWeekly(string rawJson)
	{
		highScoresResultWeekly = JsonReader.Deserialize<HighScore[]>(rawJson);
	}

	public int GetHighScoreCount()
	{
		if (highScoresResult != null) {
			return highScoresResult.Length;
		}
		else {
			return 0;
		}	
	}
	
	public int GetHighScoreDailyCount()
	{
		if (highScoresResultDaily != null) {
			return highScoresResultDaily.Length;
		}
		else {
			return 0;
		}
	}

	public int GetHighScoreWeeklyCount()
	{
		if (highScoresResultWeekly != null) {
			return highScoresResultWeekly.Length;
		}
		else {
			return 0;
		}
	}
	
	/// <summary>
	/// Returns null, not an empty array, until the global list has been parsed.
	/// </summary>
	public HighScore[] GetHighScores() {
		if (highScoresResult != null) {
			return highScoresResult;
		}
		else {
			return null;
		}
	}

	public HighScore[] GetHighScoresDaily() {
		if (highScoresResultDaily != null) {
			return highScoresResultDaily;
		}
		else {
			return null;
		}
	}
	
	public HighScore[] GetHighScoresWeekly() {
		if (highScoresResultWeekly != null) {
			return highScoresResultWeekly;
		}
		else {
			return null;
		}
	}

	/// <summary>
	/// Level is fixed at 1; the upload itself starts later, from Update.
	/// </summary>
	public void SaveOnlineHighScore(string userName, int score)
	{
		saveUserName = userName;
		saveScore = score;
		saveLevel = 1;
		
		postScoresToServer = true;
	}

	IEnumerator PostHighScoreOnline()
	{
		string CRYPTOpublicKeyXml = "<RSAKeyValue><Modulus>2z9hytYniuJHMJz03vjzV5ah0XyFhr3ZGZXkTVH5R9SQnTOF6uJ7PE6QdnwWJs9Hzu+hdqG+RiWHArV3n+LNWy1/FhRKdGqdJqmxuB5Ndd+c5PvWSg+GWRRcAa09u6isFlHEE2NlxyFERIS00gjyA/hxtdt5JLcLGCAFjMnCoLE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        string userId = "1";
		
		// The id sent as liveId is the device's unique identifier on every platform except the
		// Windows editor, which uses a fixed string.
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			userId = "EDITOR_LIVE_ID_PLACEHOLDER";
		}
		else if (Application.platform == RuntimePlatform.Android) {
			userId = SystemInfo.deviceUniqueIdentifier;
		}
		else {
			userId = SystemInfo.deviceUniqueIdentifier;
		}
		// Keeps the unescaped name for PlayerPrefs, because saveUserName is replaced by its
		// URL-escaped form below.
		string userName = saveUserName;
		userId = WWW.EscapeURL(userId);
		saveUserName = WWW.EscapeURL(saveUserName);
		
		// userid is always sent as 1; the device id goes in liveId, and all score data travels in
		// the query string.
		string url = serverUrl + "/api/highscores?gameId=" + gameId + "&level=" + saveLevel + "&userid=" + 1 + "&liveId=" + userId + "&username=" + saveUserName + "&scoreInt=" + saveScore;
		
		HighScore score = new HighScore();
		
		// The body is a HighScore holding only default values.
		string json = JsonWriter.Serialize(score);
		
		UTF8Encoding encoding = new UTF8Encoding();
		
		
		
		// ToFileTimeUtc counts 100-nanosecond intervals since 1601 UTC, so the token's plaintext
		// changes with each post.
		string timeNowUtc = DateTime.UtcNow.ToFileTimeUtc().ToString();
		
		// Example: game 173, level 1 and score 4200 give "173,1,4200," followed by the timestamp.
		string plaintext = gameId + "," + saveLevel + "," + saveScore + "," + timeNowUtc;
		string encryptStr = Encrypt(plaintext, CRYPTOpublicKeyXml);
		
		
		var postHeader = new System.Collections.Generic.Dictionary<string, string>();
		postHeader.Add("Content-Type", "application/json");
		postHeader.Add("Content-Length", json.Length.ToString());
		postHeader.Add("Authorization-Token", encryptStr);
		
		using (var www = new WWW(url, encoding.GetBytes(json), postHeader))
		{
			while (!www.isDone)
				yield return null;
			
			// Already posted high score to API so reset PlayerPrefs which may of been messed up due to lost connection
			if (www.error == null) {
				PlayerPrefs.SetInt("UploadHighScore", 0);
				PlayerPrefs.Save();
			}
			else {
				// On failure the score and unescaped name are stored with the flag set, so the
				// next Start sends them again through SaveOnlineHighScore.
				PlayerPrefs.SetInt("UploadHighScore", 1);
				PlayerPrefs.SetInt("UploadHighScoreScore", saveScore);
				PlayerPrefs.SetString("UploadHighScoreName", userName);
				PlayerPrefs.Save();
			}
			
			PostHighScoreOnlineResult(www.text);
		}
		
	}
	
	void PostHighScoreOnlineResult(string rawJson)
	{		
	}

	// Encrypt the given string using the specified RSA public key
	public static string Encrypt(string data, string publicKey)
	{
		RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
		rsa.FromXmlString(publicKey);
		
		//Convert string data to bytes
		var bytesPlainTextData = System.Text.Encoding.UTF8.GetBytes(data);
		
		//apply pkcs#1.5 padding and encrypt our data 
		var bytesCipherText = rsa.Encrypt(bytesPlainTextData, false);
		rsa.Dispose();
		
		// Writes the cipher text as decimal byte values joined by commas; bytes 12, 0, 255 become
		// "12,0,255", because a comma follows every byte except the last.
		int count = bytesCipherText.Length;
		int iter = 0;

		StringBuilder sBuilder = new StringBuilder();
		foreach(byte b in bytesCipherText)
		{  
			iter++;
			sBuilder.Append(b);
			
			if (iter<count) {
				sBuilder.Append(",");
			}
		}

		return sBuilder.ToString();
	}

	/// <summary>
	/// Returns 0 when no high score has been saved.
	/// </summary>
	public int GetLocalHighScore()
	{
		int highScore = 0;

		if (PlayerPrefs.HasKey("HighScore")) {
			highScore = PlayerPrefs.GetInt("HighScore");
		}

		return highScore;
	}

	/// <summary>
	/// Overwrites the stored score and name; no comparison with the previous value happens here.
	/// </summary>
	public void SaveLocalHighScore(string name, int score) {
		PlayerPrefs.SetString("HighScoreName", name);
		PlayerPrefs.SetInt("HighScore", score);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Deletes both keys without calling PlayerPrefs.Save.
	/// </summary>
	public void ClearLocalHighScore() {
		PlayerPrefs.DeleteKey("HighScore");
		PlayerPrefs.DeleteKey("HighScoreName");
	}

}
