using UnityEngine;

/// <summary>
/// Keeps the restart and rate counters across level reloads.
/// </summary>
public class GameData : MonoBehaviour {

	private static GameData instance = null;

	public int restartCount;
	public int rateCount;

	// Use this for initialization
	void Awake () {
		// Only the first instance survives scene loads. Later copies are destroyed, so the
		// counters never reset on reload.
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void IncrementRestartCount() {
		restartCount++;
	}

	public void IncrementRateCount() {
		rateCount++;
	}
}
