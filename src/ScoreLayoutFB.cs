/*
 * Holds the avatar image, name and score text for one score row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreLayoutFB : MonoBehaviour 
{
	public Image avatarSprite;
	public Text nameText;
	public Text scoreText;	
}
