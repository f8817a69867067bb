using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Drives the player car: input, sideways swing, steering target, skid marks, smoke, drift scoring
/// and the crash and high-score flow. Runs inside the crashed branch or the normal branch of Update
/// each frame.
/// </summary>
public class PlayerCar : MonoBehaviour {
	public float roadSpeed;                 // speed of the road
	public float hSpeed;                    // players horizontal velocity
	public float rotationAngle;             // angle players car is orientated
	public float vSpeed;                    // players vertical velocity
	public float flameTime;                 // how long the flames will be out

	public Background bGround1;
	public Background bGround2;
	public Background bGround3;

	public Score score;                     // our score object
	public Multiplier scoreMultiplier;
	public int multiplier = 1;              // scoring multiplier
	private float multiplierCount;			// keep track for multiplier so we can limit it's effects
	private float count;                    // keep track of when to end the game
	public bool driftmonkey;                // are we the drift monkey

	public Rect deadSpot;                   // touch deadspot to prevent stopping car when clicking buttons

	public GameObject gameOver;             // reference to the game over object
	public GameObject highScorePanel;		// reference to high score panel

	public GameObject flame;                // reference to the flames object

	public Game game;                       // reference to game script
	public Tutorial tutorial;               // reference to tutorial script

	public InputField playerNameInput;

	public float speed = 600f;
	public Vector3 dir = Vector3.zero;    // direction of player
	private Vector3 previousPosition;     // last position player car was in
	private Vector3 newPosition;          // position player car should be
	private Vector3 target;               // current point we are moving towards
	private float targethSpeed;           // point in time at which player car should be moving horizontally

	private float slope;                  // used to calculate angle of skid marks
	private float angleChange;            // also used to calculate angle of skid marks
	private Vector3 skidStep;             // new position to put the skid mark
	private Vector3 newScale;             // new scale we want to change it to

	private Quaternion previousRotation;  // last rotation angle
	private Quaternion skidRotation;      // angle of skid

	public GameObject skid;               // reference to skidmarks object - will be replaced with actual skid object from object pool
	public GameObject smoke;              // reference to smoke object - will be replaced with actual smoke object from object pool

	public bool crashed = false;          // are we done for??
	private bool skidding = false;        // are we drifting?

	public List<GameObject> skidPool = new List<GameObject>();
	public List<GameObject> smokePool = new List<GameObject>();

	public GameObject cameraObject;
	public GameController gameController;

	HighScoreAPI highScoreAPI;
	bool highScore;
	bool highScoreOnline;
	bool highScoreLocal;
	readonly int MAX_HIGH_SCORES_ONLINE = 50;

	string userName = string.Empty;

	// Use this for initialization
	void Start () {
		// check if our car is the drift monkey so we can
		//  adjust the flame for the horrible monkey face
		if(PlayerPrefs.GetInt("color") == 8) {
			driftmonkey = true;
			// Only the colour 8 car moves the flame; every other car keeps the scene's flame
			// position.
			flame.transform.localPosition = new Vector3(-11, -64, 0);
		}
		else
			driftmonkey = false;

		// set reference to gamecontroller in maincamera
		gameController = cameraObject.GetComponent<GameController>();

		// touch deadspot for iphone
		if(gameController.unlocked) {
			// Deadspot origin sits lower when unlocked (y 205 against 140). Both are 60 by 60, so
			// taps in x 92..152 never change direction.
			deadSpot.xMin = 92;
			deadSpot.yMin = 205;
		}
		else {
			deadSpot.xMin = 92;
			deadSpot.yMin = 140;
		}
		deadSpot.width = 60;
		deadSpot.height = 60;

		// set starting position, target and velocities
		newPosition = transform.position;
		target.x = transform.position.x;
		target.y = 400;
		target.z = 0;

		targethSpeed = 0;

		dir.x = 1.0f;

		roadSpeed = gameController.roadSpeed;

		// set reference to high score API
		highScoreAPI = GetComponent<HighScoreAPI>();

		// update GUI high score 
		score.highScore.text = "High Score: " + highScoreAPI.GetLocalHighScore().ToString();

		// Defaults to "Player" when nothing is saved; SubmitHighScore writes the key back.
		userName = PlayerPrefs.GetString("PlayerName", "Player");
		playerNameInput.text = userName;
	}
	
	// Update is called once per frame
	void Update () {

		// tracks speed adjustments
		roadSpeed = gameController.roadSpeed;

		// we've crashed - feel sorry for me :(
		if(crashed == true) {
			// turn off flames
			flame.SetActive(false);

			// slow our sideways motion
			if(hSpeed > 2) {
				// Crash coast-down shrinks hSpeed by 100 units per second until it is within 2 of
				// zero, then snaps it to 0.
				hSpeed -= Time.deltaTime * 100;
			}
			else if(hSpeed < -2) {
				hSpeed += Time.deltaTime * 100;
			}
			else
				hSpeed = 0;

			// slow our vertical motion
			if(vSpeed > 2)
				vSpeed -= Time.deltaTime * 1000;
			else {
				// The game-over timer only starts once vertical speed has bled below 2, so the
				// panel waits for the car to stop.
				vSpeed = 0;

				// stop and show game over panel
				count += Time.deltaTime;
				// The 0.3 second pause, plus both panels being inactive, keeps CheckHighScore to a
				// single run per crash.
				if(count > 0.3f && gameOver.activeSelf == false && highScorePanel.activeSelf == false) {
					// check fot a high score
					CheckHighScore();

					// display a high score panel
					if((highScore || highScoreLocal) && !this.gameController.IsGameOver()) {
						// The high-score panel sets isHighScore and pauses the game.
						// SubmitHighScore later shows game over, so gameOver is not opened here.
						if(highScoreOnline || highScoreLocal) {
							this.gameController.isGamePaused = true;
							this.gameController.isHighScore = true;
							highScorePanel.SetActive(true);
						}
					}
					else {
						// display game over panel
						if(this.gameController.isGamePaused == false)
							gameOver.SetActive(true);

						// signals the game to stop
						this.gameController.isGamePaused = true;
					}
				}
			}

			// process moves
			newPosition.x += Time.deltaTime* hSpeed;
			// target moves with the car after a crash, so Rotate would keep the current heading if
			// it were called.
			newPosition.y += Time.deltaTime* vSpeed;
			target.x += Time.deltaTime * hSpeed;
			target.y += Time.deltaTime * vSpeed;

			// move the car
			transform.position = newPosition;
			Debug.DrawLine(target, transform.position, Color.red);
		}
		// not crashed, play normally
		else {
			// While paused, a tap or space only pushes the countdown timer; steering resumes once
			// unpaused.
			bool changeDir = false;
			if(gameController.IsGamePaused()) {
				if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || 
				   Application.platform == RuntimePlatform.WP8Player) {
					Touch touch;
					if(Input.touchCount > 0) {
						touch = Input.touches[0];
						
						if(touch.phase == TouchPhase.Began) {
							countDown();
						}
					}
				}
				else {
					if(Input.GetKeyDown("space")) {
						countDown();
					}
				}
				return;
			}
			
			//allow direction changes
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || 
			   Application.platform == RuntimePlatform.WP8Player) {
				Touch touch;
				if(Input.touchCount > 0) {
					touch = Input.touches[0];

					if(touch.phase == TouchPhase.Began) {
						// check for deadspot
						Vector2 worldPoint = Camera.main.ScreenToWorldPoint(touch.position);
						// Comparison is in world units, so deadSpot must be in world coordinates
						// and not screen pixels.
						if(worldPoint.x > deadSpot.xMin && worldPoint.x < deadSpot.xMax &&
						   worldPoint.y > deadSpot.yMin && worldPoint.y < deadSpot.yMax) {
							// dead spot, do not do the normal stuff
						}
						else {
							// change direction
							changeDir = true;
						}
					}
				}
			}
			else {
				if(Input.GetKeyDown("space")) {
					changeDir = true;
				}
			}

			if(changeDir) {
				if(dir.x == 1) {
					dir.x = -1;
				}
				else {
					dir.x = 1;
				}
			}
		
			// move horizontally - with some added speed that is based on the roadspeed that we can max out
			if(dir.x == 1) {
				// hSpeed builds at roadSpeed/3 per second toward ±roadSpeed/2. At roadSpeed 600
				// that is +200/s up to a cap of 300.
				if(hSpeed < roadSpeed * 0.5) {
					hSpeed += Time.deltaTime * (roadSpeed / 3);
				}
			}
			else {
				if(hSpeed > roadSpeed * -0.5) {
					hSpeed -= Time.deltaTime * (roadSpeed / 3);
				}
			}
			newPosition.x += hSpeed * Time.deltaTime;

			// set rotation of car
			Rotate();
			
			// Hitting a gutter at ±160 stops the sideways motion, banks the drift and resets the
			// multiplier. The penalty is truncated per frame, e.g. 0.016 × -100 gives -1.
			if(newPosition.x <= -160f) {
				newPosition.x = -160;
				hSpeed = 0;

				// reduce score for hitting gutter
				score.Pass((int)(Time.deltaTime * -100));

				// add score from the drift
				score.addDrift();

				// reset score
				score.driftScore = 0;
				multiplier = 1;
				multiplierCount = 0;
				scoreMultiplier.multiplier = multiplier;
			}
			if(newPosition.x >= 160f) {
				newPosition.x = 160;
				hSpeed = 0;

				// reduce score for hitting gutter
				score.Pass((int)(Time.deltaTime * -100));

				// add score from the drift
				score.addDrift();

				// reset score
				score.driftScore = 0;
				multiplier = 1;
				multiplierCount = 0;
				scoreMultiplier.multiplier = multiplier;
			}

			// set speed of target horizontally to the match our horizontal speed when we are at point (after vertical/time delay)
			float gap;
			// target leads toward 280 units either side of the car, and its speed is capped at 20×
			// the remaining gap so it eases in and doesn't overshoot.
			if(dir.x == 1) {
				// move target right
				gap = transform.position.x + 280 - target.x;
				targethSpeed += Time.deltaTime * (roadSpeed * 15);
				if(targethSpeed > gap * 20) {
					targethSpeed = gap * 20;
				}
			}
			else {
				// move target left
				gap = transform.position.x - 280 - target.x;
				targethSpeed -= Time.deltaTime * (roadSpeed * 15);
				if(targethSpeed < gap * 20) {
					targethSpeed = gap * 20;
				}
			}

			// move our target
			target.x += Time.deltaTime * targethSpeed;

			// limit road speed difference
			if(target.x < newPosition.x - 300) {
				target.x = newPosition.x - 300; 
			}
			if(target.x > newPosition.x + 300) {
				target.x = newPosition.x + 300; 
			}
		
			// move car
			transform.position = newPosition;
			Debug.DrawLine(target, transform.position, Color.red);
			
			// update rotation angle
			rotationAngle = transform.rotation.z;

			// limit rotation angle and horizontal speed
			if ((rotationAngle > 0.15 && hSpeed > -100) ||
			    (rotationAngle < -0.15 && hSpeed < 100) || (crashed && vSpeed > 0))
				skidding = true;
			else
				skidding = false;

			// handle skidding
			if(skidding == true) {
				DoSkid();

				// add to drift score
				score.driftScore += Time.deltaTime * (roadSpeed / 40f) * multiplier;

				// wave is divided as an integer if it is an int, so it adds nothing until it
				// reaches 10.
				multiplierCount += Time.deltaTime * ((roadSpeed / 400f) + gameController.wave / 10);

				// Multiplier goes up by one each time the count passes 5, to at most 100. Flames
				// then burn for multiplier/2 seconds in integer division, so multiplier 3 gives 1
				// second.
				if (multiplierCount > 5f && multiplier < 100) {
					multiplier ++;
					scoreMultiplier.shake();

					multiplierCount = 0;

					scoreMultiplier.multiplier = multiplier;

					flameTime = multiplier / 2;
				}
			}
			// not skidding - so add drift points to total and reset
			else if(hSpeed < 25 && hSpeed > -25) {
				score.addDrift();
				score.driftScore = 0;

				multiplier = 1;
				multiplierCount = 0;
				scoreMultiplier.multiplier = multiplier;
			}
			
			// manage flames on car
			if(flameTime > 0) {
				flame.SetActive(true);
				flame.transform.localScale = new Vector3(Random.value * 1.5f, Random.value * 1.5f, 1);
				flameTime -= Time.deltaTime;
			}
			else
				flame.SetActive(false);
		
			// track last position and rotation
			previousPosition = transform.position;
			// Saved after moving, so DoSkid next frame gets this frame's displacement.
			previousRotation.z = transform.rotation.z;
		}
	}

	/// <summary>
	/// Lays skid marks along the path since last frame, one per unit of road travel (deltaTime ×
	/// roadSpeed), taken from the pool first and instantiated when it is empty.
	/// </summary>
	void DoSkid() {
		// handle skidmarks
		slope = (transform.position.x - previousPosition.x) / (Time.deltaTime * roadSpeed);
		angleChange = (transform.rotation.z - previousRotation.z) / (Time.deltaTime * roadSpeed);
		
		for(int i = 1;i < Time.deltaTime * roadSpeed;i++) {
			// back up the car in line with last position
			skidStep.x = transform.position.x - (slope * i);
			skidStep.y = transform.position.y - i;
			skidStep.z = 0;
			
			// change the rotation to match the change in car's rotation
			skidRotation = transform.rotation;
			// Writing z of a quaternion directly gives only a rough rotation, since the result is
			// not normalised.
			skidRotation.z = transform.rotation.z - (angleChange * i);
			
			if(skidPool.Count > 0) {
				skidPool[0].transform.position = skidStep;
				skidPool[0].transform.rotation = skidRotation;
				skidPool[0].SetActive(true);
				skidPool.RemoveAt(0);
			}
			else
				Instantiate(skid, skidStep, skidRotation);
		}

		// add smoke
		int countHigh = 2;
		if(driftmonkey)
			countHigh = 5;

		// Emits 1..countHigh puffs per frame, each as a pair offset by j, so the colour 8 car
		// smokes more.
		int puffs = 1 + (int)(Random.value * countHigh);
		for(int i = 0;i < puffs;i++) {
			for(int j = 0;j < 2;j++) {
				if(smokePool.Count > 0) {
					float scale = Random.value / 1.5f;
					
					if(driftmonkey)
						scale *= 2f;

					skidRotation = transform.rotation;
					skidStep = transform.position;
					skidRotation.z = Random.value * Mathf.PI * 2;
					
					skidStep.x += rotationAngle * 30;
					skidStep.x += j * (rotationAngle * 120);
					skidStep.y -= 50;

					newScale.x = scale;
					newScale.y = scale;
					
					smokePool[0].transform.position = skidStep;
					smokePool[0].transform.rotation = skidRotation;
					smokePool[0].transform.localScale = newScale;
					smokePool[0].SetActive(true);
					smokePool.RemoveAt(0);
				}
				else {
					skidRotation = transform.rotation;
					skidStep = transform.position;
					skidRotation.z = Random.value * Mathf.PI * 2;
					
					skidStep.x += rotationAngle * 30;
					skidStep.x += j * (rotationAngle * 120);
					skidStep.y -= 50;

					// Pooled smoke is scaled, but new instances keep the prefab's scale.
					if(smoke != null)
						Instantiate(smoke, skidStep, skidRotation);
				}
			}
		}
	}

	void Rotate() {
		// rotate car to face correct direction
		Vector3 diff = target - transform.position;
		float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
	}
	
	void OnCollisionEnter2D (Collision2D coll) {
		// handle collisions
		if(coll.gameObject.name.Contains("Traffic") && crashed == false) {
			crashed = true;
			EnemyCar eCar = coll.gameObject.GetComponent<EnemyCar>();
			
			if(eCar != null) {
				// set speed/velocities
				gameController.roadSpeed = 0;
				hSpeed = 0;
				eCar.hSpeed = hSpeed;
				eCar.crashed = true;
				
				vSpeed = roadSpeed / 2;
				eCar.carSpeed = vSpeed;
				
				score.addDrift();
				score.driftScore = 0;
			}
		}
	}

	/// <summary>
	/// Raises the game or tutorial timer to at least 3, and the game takes priority when both are
	/// present.
	/// </summary>
	void countDown() {
		// special count down when the game is paused
		if(game != null && game.timer < 3.0f)
			game.timer = 3.0f;
		else if(tutorial != null && tutorial.timer < 3.0f)
			tutorial.timer = 3.0f;
	}

	/// <summary>
	/// Sorts a returned clone into a pool by name; anything not named SkidMarks goes to smoke.
	/// </summary>
	public void addToList(GameObject clone)
	{
		if(clone.name.Contains("SkidMarks"))
			skidPool.Add(clone);
		else
			smokePool.Add(clone);
	}

	/// <summary>
	/// Zero or negative scores end here, leaving highScore as it was. A new local best is saved
	/// under "Player" now and renamed in SubmitHighScore. The online boards are then checked
	/// all-time, weekly, daily, stopping at the first that qualifies.
	/// </summary>
	void CheckHighScore() {
		highScoreLocal = false;
		highScoreOnline = false;

		if(score.score <= 0)
			return;

		// post to social media here
		Social social = (Social)GameObject.FindObjectOfType(typeof(Social));
		if(social != null)
			social.PostFacebookScore(score.score);

		int localHighScore = this.highScoreAPI.GetLocalHighScore();
		if(score.score > localHighScore) {
			// save to local
			this.highScoreLocal = true;
			this.highScoreAPI.SaveLocalHighScore("Player", score.score);
		}
		else {
			// they aren't local high score
			return;
		}

		CalculateNewHighScore(this.highScoreAPI.GetHighScoreCount(), this.highScoreAPI.GetHighScores());
		if(!this.highScore)
			CalculateNewHighScore(this.highScoreAPI.GetHighScoreWeeklyCount(), this.highScoreAPI.GetHighScoresWeekly());

		if(!this.highScore)
			CalculateNewHighScore(this.highScoreAPI.GetHighScoreDailyCount(), this.highScoreAPI.GetHighScoresDaily());
	}

	/// <summary>
	/// Qualifies when the board has fewer than 50 entries, or the score is at least any listed
	/// score.
	/// </summary>
	void CalculateNewHighScore(int numScores, HighScoreAPI.HighScore[] scores) {
		if(numScores > 0) {
			if(numScores == 0 || numScores < this.MAX_HIGH_SCORES_ONLINE) {
				this.highScore = true;
				this.highScoreOnline = true;
			}
			else if(numScores >= this.MAX_HIGH_SCORES_ONLINE) {
				this.highScore = false;
				this.highScoreOnline = false;

				for(int i = 0; i < numScores; i++) {
					int allScore = scores[i].ScoreInt;
					if(score.score >= allScore) {
						this.highScore = true;
						this.highScoreOnline = true;
						break;
					}
				}
			}
		}
		else {
			// none online, yay
			this.highScore = true;
			this.highScoreOnline = true;
		}

	}

	public void SubmitHighScore() {

		highScorePanel.SetActive(false);
		userName = playerNameInput.text;

		// Local is saved again here, replacing the "Player" entry with the typed name.
		if(highScoreOnline) {
			// save to local and online
			this.highScoreAPI.SaveLocalHighScore(userName, score.score);
			this.highScoreAPI.SaveOnlineHighScore(userName, score.score);
		}
		else {
			// save to local
			this.highScoreAPI.SaveLocalHighScore(userName, score.score);
		}

		PlayerPrefs.SetString("PlayerName", userName);
		PlayerPrefs.Save();

		// reset all my booleans
		highScoreOnline = false;
		highScoreLocal = false;
		
		// display the game over panel
		gameOver.SetActive(true);
		gameController.isGamePaused = true;
		gameController.isGameOver = true;

		// my high score avoid extra game over panel stuff
		gameController.isHighScore = false;
	}
}
