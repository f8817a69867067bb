/*
 * Scrolls a background tile downward at the GameController's current road speed and freezes it
 * while the game is paused. Once the tile drops far enough below the camera, it wraps back upward,
 * making an endless loop.
 */
using UnityEngine;

public class Background : MonoBehaviour 
{
	
	static float roadSpeed;	
	
	public GameObject cameraObject;	
    public GameController gameController;	
	Vector3   newPosition;
	Transform cameraTransform;	
	

	void Start()
	{
		gameController = cameraObject.GetComponent<GameController>();
		roadSpeed = gameController.roadSpeed;
		newPosition = this.transform.position;
		cameraTransform = Camera.main.transform;
	}
	
	void Update()
	{
		roadSpeed = gameController.roadSpeed;
		if(gameController.IsGamePaused())
		{
			return;
		}

		
		newPosition.y -= Time.deltaTime * (roadSpeed);
		this.transform.position = newPosition;

        // Example: with the camera at y 0, a tile reaching y -285 jumps up 568 to y 283, above the
        // camera.
        if (this.transform.position.y < cameraTransform.position.y - 284)
		{
            newPosition.y += 568;
			this.transform.position = newPosition;
		}
	}

	public void Crash(float newSpeed)
	{
		roadSpeed = newSpeed;
	}
}
