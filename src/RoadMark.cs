using UnityEngine;

/// <summary>
/// A skid mark or smoke puff laid on the road. It travels down with the road while the game runs,
/// and once below the screen it is switched off and handed back to the player car's pool.
/// </summary>
public class RoadMark : MonoBehaviour {

	GameController gameController;
	PlayerCar playerCar;
	Transform cameraTransform;
	Vector3 newPosition;

	void Start () {
		gameController = (GameController)FindObjectOfType(typeof(GameController));
		playerCar = (PlayerCar)FindObjectOfType(typeof(PlayerCar));
		cameraTransform = Camera.main.transform;
	}

	void Update () {
		if(gameController.IsGamePaused()) {
			return;
		}

		newPosition = transform.position;
		newPosition.y -= Time.deltaTime * gameController.roadSpeed;
		transform.position = newPosition;

		if(transform.position.y < cameraTransform.position.y - 300) {
			gameObject.SetActive(false);
			playerCar.addToList(gameObject);
		}
	}
}
