/*
 * Fades in a carbon sprite and then a logo, fades the logo out while enabling the background, then
 * fades the carbon out and loads the FrontEnd scene. A timer advanced each frame gates each phase.
 */
using UnityEngine;

public class Title : MonoBehaviour {

    public float timer;
    public float alphaLogo;
    public float alphaCarbon;
    public SpriteRenderer logo;
    public SpriteRenderer carbon;
    public GameObject background;

	// Use this for initialization
	void Start () {
        // Starting at -1 leaves one second before the carbon fade-in begins.
        timer = -1;
	}
	
	// Update is called once per frame
	void Update () {

        timer += Time.deltaTime;


        if (alphaCarbon < 1 && timer < 3 && timer > 0)
        {
            alphaCarbon += Time.deltaTime * 10;
        }

        if (timer > 0.5f && alphaLogo < 1 && timer < 3)
        {
            alphaLogo += Time.deltaTime;
        }

        if (timer > 4 && alphaLogo > 0)
        {
            background.SetActive(true);
            alphaLogo -= Time.deltaTime * 5;
        }


        // Carbon fades out only once the logo alpha drops below zero.
        if (timer > 4 && alphaLogo < 0)
        {

            alphaCarbon -= Time.deltaTime;
        }

        if (alphaCarbon < 0)
        {
            Application.LoadLevel("FrontEnd");
        }


        carbon.color = new Color(1, 1, 1, alphaCarbon);
        logo.color = new Color(1, 1, 1, alphaLogo);



        
 
	}
}
