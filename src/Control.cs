/*
 * Reads keyboard and touch input into two shared static axes, frontState and backState, each -1, 0
 * or 1, which other scripts read. Touches are read after the keys, so they take priority. In mode
 * 0 the train's AudioSource fades out while any control is held and back in when none is.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Control : MonoBehaviour
{
    // frontState: 1 - up, -1 - down
    // backState: 1 - up, -1 - down
    public static int frontState = 0;
    public static int backState = 0;
    private AudioSource trainAudio;
    private Logic l;

    // Use this for initialization
    void Start()
    { 
        trainAudio = GameObject.FindGameObjectWithTag("Train").GetComponent<AudioSource>();
        l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.K))
        {
            // If both down and up keys are held, down wins because it is checked first.
            frontState = -1;
        }
        else if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.I))
        {
            frontState = 1;
        }
        else
        {
            frontState = 0;
        }

        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D))
        {
            backState = -1;
        }
        else if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.E))
        {
            backState = 1;
        }
        else
        {
            backState = 0;
        }

        // Screen quadrants: upper right sets front up, upper left back up, lower right front down,
        // lower left back down; a later touch overrides an earlier one on the same axis.
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            // Screen.height / 2 is integer division, so odd heights split at the lower pixel.
            if (t.position.y > Screen.height / 2)
            {
                if (t.position.x > Screen.width / 2)
                {
                    frontState = 1;
                }
                else
                {
                    backState = 1;
                }
            }
            else
            {
                if (t.position.x > Screen.width / 2)
                {
                    frontState = -1;
                }
                else
                {
                    backState = -1;
                }
            }
        }

        if(l.GetMode() == 0)
        {
            if (frontState != 0 || backState != 0)
            {
                // Lerp by deltaTime * 3 gives a smooth, frame-rate-scaled fade rather than an
                // instant change.
                trainAudio.volume = Mathf.Lerp(trainAudio.volume, 0, Time.deltaTime * 3);
            }
            else
            {
                trainAudio.volume = Mathf.Lerp(trainAudio.volume, 1, Time.deltaTime * 3);
            }
        }
    }

    /// <summary>
    /// The statics outlive this object, so they are reset here to keep a held state from carrying
    /// into the next scene.
    /// </summary>
    private void OnDestroy()
    {
        frontState = 0;
        backState = 0;
    }
}
