/*
 * Keeps two UI images visible only while time runs and the Logic state is Playing, hiding them
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseImage : MonoBehaviour
{
    public Image image;
    public Image pauseIcon;

    private Logic l;

    /// <summary>
    /// Tracks whether the images are currently shown.
    /// </summary>
    bool on = true;

    // Start is called before the first frame update
    void Start()
    {
        l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
    }

    // Update is called once per frame
    void Update()
    {

        // && binds before ||, so any non-Playing state hides the images whatever on holds.
        if((on == true && Time.timeScale == 0f || l.GetState() != Logic.GameState.Playing))
        {
            image.enabled = false;
            pauseIcon.enabled = false;
            on = false;
        }

        else if (on == false && Time.timeScale > 0f && l.GetState() == Logic.GameState.Playing)
        {
            image.enabled = true;
            pauseIcon.enabled = true;
            on = true;
        }
    }
}
