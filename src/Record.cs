/*
 * Drives the in-game timer label and the pause and quit flow. Start shows the record time for the
 * current mode, saves both mixers' master volumes, and calls TooglePause with paused already true,
 * so a playing game starts unpaused. While playing, the label shows Logic.time, Space toggles
 * pause, and Escape pauses or, if already paused, quits. Pausing sets timeScale to 0 and both
 * mixers to -80 dB; unpausing restores the saved levels. On the first frame the game is lost it
 * starts the death animation and adds a retry hint.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class Record : MonoBehaviour 
{
    public AudioMixer music;
    public AudioMixer sounds;
    private float soundVolume;
    private float musicVolume;

    Logic l;
    Text text;
    Vector3 pos;
    private char[] timeString;
    /// <summary>
    /// Fixed-width template whose digit slots UpdateTimeString overwrites.
    /// </summary>
    private string timeStringString = "XXX.XX sec";
    private bool paused;
    private bool gameEnded;
    private Transform guiCam;
    private Animator anim;

    private void Start()
    {
        l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
        text = gameObject.GetComponent<Text>();
        timeString = timeStringString.ToCharArray();
        anim = gameObject.GetComponentInParent<Animator>();

        // set level value
        text.text = l.recordTime[l.GetMode()].ToString("F1") + " sec";
        paused = true;

        // These are the levels TooglePause puts back on unpause, so they are read before the first
        // toggle.
        music.GetFloat("MasterVolume", out musicVolume);
        sounds.GetFloat("MasterVolume", out soundVolume);
        TooglePause();
    }

    private void Update()
    {

        if (l.GetState() == Logic.GameState.Playing) {
            text.text = l.time.ToString("F1") + " sec";

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (!paused)
                {
                    TooglePause();
                }
                else
                {
                    Quit();
                }
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                TooglePause();
            }
        }

        // gameEnded makes the death animation and hint text happen only once.
        if (!gameEnded && l.GetState() == Logic.GameState.Lost)
        {
            gameEnded = true;
            anim.SetBool("dead", true);
            if (Application.isMobilePlatform)
            {
                text.text += "\nTAP TO RETRY";
            }
            else
            {
                text.text += "\nSPACE TO RETRY";
            }
        }
    }

    /// <summary>
    /// Example: 7.25 seconds gives digits 0, 0, 7, 2, 5 and the buffer "  7.25 sec"; leading zeros
    /// become spaces, and each digit is taken modulo 10, so 1000 seconds or more wraps.
    /// </summary>
    private void UpdateTimeString()
    {
        float time = l.time;
        int n100 = Mathf.FloorToInt(time / 100) % 10;
        int n10 = Mathf.FloorToInt(time / 10) % 10;
        int n1 = Mathf.FloorToInt(time) % 10;
        int n01 = Mathf.FloorToInt(time * 10) % 10;
        int n001 = Mathf.FloorToInt(time * 100) % 10;

        timeString[0] = (char)(n100 == 0 ? ' ' : 48 + n100);
        // The tens slot is blank only when hundreds is blank too, so 105 shows as "105", not "1
        // 5".
        timeString[1] = (char)(n100 == 0 && n10 == 0 ? ' ' : 48 + n10);
        timeString[2] = (char)(48 + n1);
        timeString[4] = (char)(48 + n01);
        timeString[5] = (char)(48 + n001);
    }

    public void TooglePause()
    {
        if(l.GetState() == Logic.GameState.Playing)
        {
            paused = !paused;
            // With timeScale at 0 the game stops advancing; Update still runs, so keys still work.
            Time.timeScale = paused ? 0 : 1;
            anim.SetBool("pause", paused);

            // -80 dB is the lowest level an AudioMixer accepts, which mutes the group.
            music.SetFloat("MasterVolume", !paused ? musicVolume : -80); 
            sounds.SetFloat("MasterVolume", !paused ? soundVolume : -80);
        }
    }

    public void Quit()
    {
        // From Escape this runs while paused, so the toggle first restores time scale and volume
        // before the loss is recorded and the scene one build index lower loads.
        TooglePause();
        l.Lose();
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex - 1);
    }

    private void OnApplicationFocus(bool focus)
    {
        // Losing focus during play pauses the game, except in the editor.
        if(!Application.isEditor && l != null && l.GetState() == Logic.GameState.Playing &&  !focus && !paused)
        {
            TooglePause();
        }
    }
}
