/*
 * Runs the tutorial overlay off a timer. Start pauses the game and hides the score, multiplier and
 * high score objects. Update counts down, unpauses at GO, then shows hint texts and the score UI.
 * The timer advances only while the player's x stays within ±150. From 15 seconds on, Update shows
 * the pause hint and jumps back to 5, so the hints cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {

    public Text tutorial;
    public Text countDown;
    public Text pause;
    public GameObject player;
    public GameController gameController;
    public float timer; 
    public GameObject score;
    public GameObject multiplier;
    public GameObject highScore;

	// Use this for initialization
	void Start () {

        gameController.isGamePaused = true;

        score.SetActive(false);
        multiplier.SetActive(false);
        highScore.SetActive(false);
        

	}
	
	// Update is called once per frame
	void Update () {

        //Code to help user understand why they need to Drift!

        if (timer < 4)
        {
            if (timer > 3)
            {

                // Unpauses only on the frame GO first appears, so a later pause is not undone
                // every frame.
                if (countDown.text != "GO")
                {
                    gameController.isGamePaused = false;
                }

                countDown.text = "GO";
            }

            else
            {
                // Truncation gives 3, 2, 1: a timer of 0.5 shows 3, and 2.5 shows 1.
                countDown.text = "" + (int)(4 - (timer));
            }
        }
        else
        {
            if (timer < 10)
            {
                if (timer > 5)
                {
                    countDown.text = "";
                    tutorial.text = "Tutorial level\n\nTap anywhere to change direction";

                    score.SetActive(true);
                    multiplier.SetActive(true);
                    highScore.SetActive(true);

                }
            }
            else
            {
                if (timer < 15)
                {
                    tutorial.text = "Tutorial level\n\nDrifting increases your drift score";
                }
                else
                {
                    pause.text = "Pause to exit\ntutorial";
                    timer = 5;
                }
            }

        }

        // Past either wall the timer stops, holding this hint until the player is back in range.
        if (player.transform.position.x > 150 || player.transform.position.x < -150)
        {
            countDown.text = "";
            tutorial.text = "Tutorial level\n\nIf you hit the wall you lose your multiplier and reduce your score";
        }
        else
        {
            timer += Time.deltaTime;
        }



        // Runs last, so while paused it blanks any hint set above.
        if (gameController.isGamePaused)
        {
            tutorial.text = "";
        }

	}
}
