/*
 * Moves a traffic car down the screen relative to the road, scoring a pass once it goes by the
 * player and recycling itself when it leaves the bottom. Each spawn shows one random child as its
 * colour variant. While crashed it instead coasts on its own speeds until they reach zero. Speeds
 * come from a GameController on cameraObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EnemyCar : MonoBehaviour {

	public Vector3 newPosition;
	public Vector3 newPosition01;
	public float roadSpeed;
	public float carSpeed;
	public float hSpeed;
	public bool pickColor = true;
	public Score score;
	public Multiplier scoreMultiplier;
	public GameObject cameraObject;
	public GameController gameController;
	private bool passed;
	public bool crashed;
	public bool active;

	public GameObject pass;
	public Text passScore;
	public GameObject playerCar;
	public List<GameObject> carColors = new List<GameObject>();

	/// <summary>
	/// Needs at least one child, since Update takes the random colour index modulo the child count.
	/// </summary>
	void Start () {
		newPosition = transform.position;
		gameController = cameraObject.GetComponent<GameController>();
		roadSpeed = gameController.roadSpeed;
		// Own forward speed, 400 to 450, so the car drifts relative to the road at roadSpeed minus
		// this.
		carSpeed = 400 + Random.value*50;

		foreach (Transform child in transform) {
			carColors.Add(child.gameObject);
		}
	}
	
	void Update () {

		// pick a random colour
		if(pickColor) {
			// Random.value can be exactly 1, giving an index equal to Count; the modulo wraps that
			// to 0.
			carColors[(int)(Random.value*carColors.Count) % carColors.Count].SetActive(true);
			pickColor = false;
		}

		if(active) {
			roadSpeed = gameController.roadSpeed;
			if(crashed) {
				// After a crash, sideways speed eases toward zero at 100 per second and snaps to 0
				// inside the range -2 to 2.
				if(hSpeed > 2) {
					hSpeed -= Time.deltaTime * 100f;
				} else if (hSpeed < -2) {
					hSpeed += Time.deltaTime * 100f;
				} else {
					hSpeed = 0;
				}

				if(carSpeed > 2) {
					carSpeed -= Time.deltaTime * 1000f;
				} else {
					carSpeed = 0;
				}

				newPosition.x += Time.deltaTime * hSpeed;
				newPosition.y += Time.deltaTime * carSpeed;

				transform.position = newPosition;

			} else {
				if(gameController.IsGamePaused()) {
					return;
				}

				// With roadSpeed 600 and carSpeed 420 the car moves down 180 units per second.
				newPosition.y -= Time.deltaTime * (roadSpeed - carSpeed);
				// Below -350 the car is recycled: placed at the y value of roadSpeed, given a new
				// speed, counted on the controller, made inactive and set to pick a new colour.
				if(newPosition.y < -350) {
					newPosition.y = roadSpeed;
					carSpeed = 400 + Random.value*50;
					gameController.count++;
					active = false;
					passed = false;
					transform.position = newPosition;

					// colors
					for(int i=0; i<carColors.Count; i++) {
						carColors[i].SetActive(false);
					}
					
					pickColor = true;
				}
				
				// test if passed the player
				if(newPosition.y < -100 && passed == false) {
					passed=true;

					// passed player close = 2.nd best
					Vector2 dif = transform.position - playerCar.transform.position;
					float dist = dif.magnitude;
					if(dist < 100) { // medium
						score.Pass(20*scoreMultiplier.multiplier);
						passScore.text = ""+ 20*scoreMultiplier.multiplier;
					} else { // too far = almost missed
						score.Pass(10*scoreMultiplier.multiplier);
						passScore.text = ""+ 10*scoreMultiplier.multiplier;
					}

					newPosition01 = pass.transform.position;
					newPosition01.y = -100;
					pass.transform.position = newPosition01;

					pass.SetActive(true);
				}

				transform.position = newPosition;
			}
		}
	}
}
