/*
 * Runs a looping credits screen. Each caption rises from y -400 to 400 and slows between -250 and
 * 0 so it can be read, then the next caption replaces it. After the eighth pass a final title
 * stays fixed at y 0, while a road image keeps scrolling down and wrapping beneath it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Credits : MonoBehaviour 
{
	public Text credits;
	public int count;
	public float speed;
	public Vector3 newPosition;

	public GameObject road;

	// Use this for initialization
	void Start () 
	{
		speed = 300;
		count = 0;
		credits.text = "Producer\n\nSam Carter";
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Inside the band, speed falls by 200 per second until it dips under 50, and then the
		// second branch raises it again, so it hovers near 50. Outside the band it climbs back
		// toward 300.
		if(speed > 50 && credits.transform.position.y > -250 && credits.transform.position.y < 0)
		{
			speed -= Time.deltaTime * 200;
		}
		else if(speed < 300 && speed > 0)
		{
			speed += Time.deltaTime * 200;
		}
		newPosition = credits.transform.position;
		if(credits.transform.position.y < 400)
		{
			newPosition.y += Time.deltaTime * speed;
			credits.transform.position = newPosition;
		}
		else
		{
			newPosition.y = -400;
			speed = 300;
			count++;
			if(count == 1)
			{
				credits.text = "Design\n\nSam Carter";
			}
			else if(count == 2)
			{
				credits.text = "Lead Art\n\nSam Carter\n\nAdditional Art\n\nJo Bennett";
			}
			else if(count == 3)
			{
				credits.text = "Lead Programming\n\nChris Doyle";
			}
			else if(count == 4)
			{
				credits.text = "Code Team\n\nChris Doyle\nSam Carter";
			}
			else if(count == 5)
			{
				credits.text = "Music\n\nBe Faster\nby Pat Quinn";
			}
			else if(count == 6)
			{
				credits.text = "Quality Assurance\n\nLee Harper\nDana Fox\nRobin Hale";
			}
			else if(count == 7)
			{
				credits.text = "Very special thanks\n\nMy amazing loving girlfriend\nKim";
			}
			else
			{
				// A speed of 0 fails both speed checks above and moves the text by zero each
				// frame, so the final caption stays in place.
				speed = 0;
				newPosition.y = 0;
				credits.text = "Sample Studio Games";
			}
			credits.transform.position = newPosition;
		}
		
		
		newPosition = road.transform.position;
		if(road.transform.position.y < -248)
		{
			newPosition.y += 568;
		}
		else
		{
			newPosition.y -= Time.deltaTime * 250;
		}
		road.transform.position = newPosition;
	}
	
	public void options()
	{
		Application.LoadLevel("OptionsMenu");
	}
}
