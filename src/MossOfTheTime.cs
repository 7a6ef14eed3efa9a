/*
 * Splash sequence on a timer: for 0.5 seconds the camera background fades from black to the title
 * colour and the image from black to white, the image holds until 1.5 seconds, then fades to
 * transparent by 2 seconds, after which scene 1 is loaded once.
 */
using UnityEngine;

public class MossOfTheTime : MonoBehaviour
{
    private const float fadeTime = 0.5f;
    private const float showTime = 1.5f;

    private float time = 0;
    public SpriteRenderer image;
    private bool changed = false;
    private float totalTime = 0;
    private Color c = Color.black;
    private Color ic = new Color(1, 1, 1, 0);
    Logic l;

	void Start ()
    {
        ic = Values.titleBackground;
        ic.a = 0;

        image.color = Values.whiteTransparent;

        // totalTime equals showTime plus fadeTime, so the last fade reaches exactly 1 as the phase
        // ends.
        totalTime = 2;

        Camera.main.backgroundColor = Color.black;

        l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
    }

    void Update ()
    {
        time += Time.deltaTime;

		if (time < fadeTime)
		{
			Camera.main.backgroundColor = Color.Lerp(Color.black, Values.titleBackground, time / fadeTime);
			image.color = Color.Lerp(Color.black, Color.white, time / fadeTime);
		}
        else if (time < showTime)
        {
            image.color = Color.white;
            Camera.main.backgroundColor = Values.titleBackground;
        }
        else if (time < totalTime)
        {
            image.color = Color.Lerp(Color.white, Values.whiteTransparent, (time - showTime) / fadeTime);
        }
        else if (!changed)
        {
            // changed stops LoadScene from being called again on later frames before the scene
            // switches.
            changed = true;
            l.LoadScene(1);
        }
	}
}
