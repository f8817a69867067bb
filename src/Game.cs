/*
 * Shows a start countdown and one random tip, keeping the GameController paused until the
 * countdown reaches GO.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour {

	public float timer;
	public Text countDown;
	public Text tutorial;
	public GameController gameController;
	public int tip;
	
	void Start () {
		timer = 0;
		gameController.isGamePaused = true;

		// Random.value can be 1, giving 5, which also falls to the last tip.
		tip = (int) (Random.value * 5);

		if(tip == 0) {
		tutorial.text = "Smooth drifts increase your multiplier increasing the points per drift and pass";
		} else if(tip == 1) {
		tutorial.text = "Fast taps turn too fast and the multiplier is lost";
		} else if(tip == 2) {
		tutorial.text = "When the multiplier is lost, the drift score is added to your score";
		} else if(tip == 3) {
		tutorial.text = "For higher scores, try to avoid traffic with smooth drifts to keep your multiplier up";
		} else {
		tutorial.text = "Watch for the tail light glow at the top of the screen";
		}
	}
	
	void Update () {
		if(timer < 4) {
			// From 3 to 4 seconds shows GO; the game is unpaused once, on the first frame before
			// the text is GO.
			if(timer > 3) {
				if(countDown.text != "GO") {
					gameController.isGamePaused = false;
				}
				countDown.text = "GO";
			} else {
				// Truncation shows 3, 2, 1 for most of the first three seconds; for example timer
				// 0.5 gives 3.
				countDown.text = ""+ (int)(4-timer);
			}
		} else {
			countDown.text = string.Empty;
			tutorial.text = string.Empty;
		}

		// Stops counting at 5 so the timer stays in the cleared branch.
		if(timer < 5) {
			timer += Time.deltaTime;
		}
	}
}
