using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the banked score and the running drift score; drift points are added only through
/// addDrift.
/// </summary>
public class Score : MonoBehaviour {
	public int score;                    // total score
	public float driftScore;             // amount score is increasing from a drift
	public Text highScore;               // GUI high score

	public int dScore;                   // used to display drift score correctly

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// update GUI - attach it with drift score if we are drifting
		if(driftScore > 0) {
			// Drift shows as a separate "+ n" until it is banked.
			dScore = (int)driftScore;
			this.ShowScore.text = "Score: " + score + " + " + dScore;
		}
		else
			this.ShowScore.text = "Score: " + score;

		// limit score to -10000
		if(score < -10000)
			score = -10000;
	}

	// add some points to score
	public void Pass(int points) {
		score += points;
	}

	// convert drift score to score
	public void addDrift() {
		// The fraction is dropped, and the caller must zero driftScore afterwards or the points
		// are added twice.
		score += (int)driftScore;
	}

	public Text ShowScore;
}
