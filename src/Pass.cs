/*
 * Floats a text object downward and fades it out, then hides it so it can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pass : MonoBehaviour {

  public GameObject floatingText;
  public Color newColor;
  public Vector3 newPosition;
  public float speed;
  public float timer;
  // Use this for initialization
  void Start ()
  {
    speed = -50.0f;
    timer = 2.0f;
  }
  
  // Update is called once per frame
  void Update ()
  {
    timer -= Time.deltaTime;

    newColor = floatingText.GetComponent<Text>().color;
    // Alpha tracks the timer, so the text fades over the 2 seconds.
    newColor.a = timer;
    floatingText.GetComponent<Text>().color = newColor;

    newPosition = transform.position;
    // A speed of -50 moves the text down 50 units per second.
    newPosition.y += speed * Time.deltaTime;
    transform.position = newPosition;

    if (newColor.a < 0.0f)
    {
      gameObject.SetActive(false);
      // Start runs only once, so the timer is reset here in case the object is shown again.
      timer = 2.0f;
    }
  }
}
