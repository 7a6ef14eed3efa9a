/*
 * Shows a control hint in mode 0 with the GUI enabled and removes it once the player has used both
 * controls or has lost. On desktop only the hint object stays; on mobile each arrow is also
 * removed as soon as its axis in Control is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIHint : MonoBehaviour
{
    private Logic l;
    private bool leftPressed = false;
    private bool rightPressed = false;
    private float time = 0;
    public Text text;
    public GameObject arrowBack;
    public GameObject arrowFront;

    // Use this for initialization
    void Start () {
        l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();

        text.text = string.Empty;

        // Without the GUI preference or outside mode 0 the hint removes itself at once.
        if(!l.prefs.guiOn || l.GetMode() != 0)
        {
            Clean();
        }
        else if (!Application.isMobilePlatform)
        {
            Destroy(arrowFront);
            Destroy(arrowBack);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if(l.GetState() == Logic.GameState.Playing)
        {
            // Presses only count after 0.2 seconds have passed, so input held from before play
            // does not clear the hint.
            if (time > 0.2f)
            {
                if(!rightPressed && Control.frontState != 0)
                {
                    rightPressed = true;
                    Destroy(arrowFront);
                }
                if (!leftPressed && Control.backState != 0)
                {
                    leftPressed = true;
                    Destroy(arrowBack);
                }
                if (rightPressed && leftPressed)
                {
                    // Clean is also reached after the arrows were already destroyed, so it checks
                    // them for null.
                    Clean();
                }
            }
            else
            {
                time += Time.deltaTime;
            }
        }
        else if (l.GetState() == Logic.GameState.Lost)
        {
            Clean();
        }
        else
        {
            time += Time.deltaTime;
        }
    }

    private void Clean()
    {
        // Destroy takes effect at the end of the frame, so the arrow checks below still run.
        Destroy(gameObject);
        // Destroyed Unity objects compare equal to null, so arrows removed earlier are skipped.
        if (arrowFront != null)
        {
            Destroy(arrowFront);
        }
        if (arrowBack != null)
        {
            Destroy(arrowBack);
        }
    }
}
