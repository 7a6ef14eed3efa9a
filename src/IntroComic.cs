/*
 * Plays an intro comic synced to the music: each Dialog entry has its own duration, and when the
 * music time passes the running end time, the next entry's animation state and speech bubbles are
 * shown. The yellow and purple text appears 0.3 seconds into each entry, except the first, which
 * is forced at once. After the last entry it waits half a second, stops the music and calls
 * NotSpippedIntro; from the second click or tap on, each one calls SkipIntro instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroComic : MonoBehaviour 
{
    private float time = 0;
    private int i = 0;
    public Text yellowText;
    public Text purpleText;
    private AudioSource music;
    /// <summary>
    /// Starts true so Update does not set text before SetDialog has chosen an entry.
    /// </summary>
    private bool textSet = true;
    Animator anim;
    private Image yellowBox;
    private Image purpleBox;

    public Dialog[] dialogs;

    private Logic l;

    private int clicks = 0;
    [System.Serializable]
    public struct Dialog
    {
        public string yellow;
        public string purple;
        public float time;
    }

    /// <summary>
    /// needWait and waitTime hold the half-second pause after the last entry.
    /// </summary>
    bool needWait = false;
    float waitTime = 0;

    void Start () 
	{
        anim = GetComponent<Animator>();

        if(yellowText != null)
        {
            yellowBox = yellowText.transform.parent.gameObject.GetComponent<Image>();
            purpleBox = purpleText.transform.parent.gameObject.GetComponent<Image>();
        }

        i = 0;
        // SetDialog indexes dialogs[0] here, so at least one Dialog is expected.
        SetDialog(true);

        music = Camera.main.GetComponent<MusicHolder>().music;
        music.Play();

        l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();


    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0) || Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            clicks++;
            if(clicks > 1)
            {
                l.SkipIntro();
            }
        }
        if (i < dialogs.Length) {
            // time - dialogs[i].time is the start of entry i, so localTime is the time since it
            // began. Example: durations 2 and 3; at i 1, time is 5, and music.time 2.4 gives
            // localTime 0.4, so the text is shown.
            float localTime = music.time - (time - dialogs[i].time);
            if (!textSet && localTime > 0.3f)
            {
                SetDialogText();
            }

            // time holds the running end of the current entry, so this moves on once the music
            // reaches it.
            if (music.time >= time)
            {
                i++;
                if (i == dialogs.Length)
                {
                    needWait = true;
                    waitTime = Time.time;
                }
                else
                {
                    SetDialog(false);
                }
            }
        }

        if(needWait && Time.time - waitTime > .5f)
        {
            music.Stop();
            needWait = false;
            l.NotSpippedIntro();
        }
    }

    private void SetDialog(bool force)
    {
        // Adding the duration turns time into the end of entry i measured on the music clock.
        time += dialogs[i].time;
        anim.SetInteger("state", i);
        textSet = false;
  
        if (yellowBox != null)
        {
            // Text is kept only if it is unchanged, otherwise cleared until SetDialogText fills it
            // in.
            yellowText.text = yellowText.text == dialogs[i].yellow ? yellowText.text : string.Empty;
            purpleText.text = purpleText.text == dialogs[i].purple ? purpleText.text : string.Empty;

            // A box stays shown only if it already was and the new line is not empty; hidden boxes
            // wait for SetDialogText.
            yellowBox.enabled = yellowBox.enabled ? dialogs[i].yellow.Length != 0 : false;
            purpleBox.enabled = purpleBox.enabled ? dialogs[i].purple.Length != 0 : false;
        }

        if (force)
        {
                SetDialogText();
        }
    }

    private void SetDialogText()
    {
        textSet = true;
        if (yellowBox != null)
        {
            yellowText.text = dialogs[i].yellow;
            purpleText.text = dialogs[i].purple;

            yellowBox.enabled = yellowText.text.Length != 0;
            purpleBox.enabled = purpleText.text.Length != 0;
        }
    }
}
