/*
 * Holds the name and score text fields for one score row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreLayout : MonoBehaviour 
{
	public Text nameText;
	public Text scoreText;	
}
