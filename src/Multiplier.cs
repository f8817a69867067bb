/*
 * Shows the current score multiplier and jitters the label for one second after each call to
 * shake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Multiplier : MonoBehaviour {

  public int multiplier;
  public float timer;
  public Text ShowMultiplier;
  public Vector2 newPosition;
  public Vector2 originalPosition;
  // Use this for initialization
  void Start () 
  {
    multiplier = 1;
    originalPosition = transform.position;
  }
  
  // Update is called once per frame
  void Update ()
  {
    timer += Time.deltaTime;

    // Text appears only for multipliers above 1.
    if (multiplier > 1)
    {
      ShowMultiplier.text = "Multiplier x " + multiplier;
    }
    else
    {
      ShowMultiplier.text = string.Empty;
    }

    if (timer < 1.0f)
    {
      int maxShake = multiplier;
      if (maxShake > 20)
      {
        maxShake = 20;
      }

      // The jitter range equals the multiplier, up to 20. Integer division centres it: with
      // multiplier 5, the offset falls between -2 and 3.
      newPosition.x = originalPosition.x - maxShake / 2 + Random.value * maxShake;
      newPosition.y = originalPosition.y - maxShake / 2 + Random.value * maxShake;

      transform.position = newPosition;
    }
    else
    {
      // After one second, the label snaps back to where it started.
      transform.position = originalPosition;
    }
  }

  public void shake ()
  {
    timer = 0.0f;
  }
}
