/*
 * Button handler that moves from the disclaimer to the tutorial scene.
 */
using UnityEngine;

public class Disclaimer : MonoBehaviour {

	public void ok() {
		Application.LoadLevel("Tutorial");
	}
}
