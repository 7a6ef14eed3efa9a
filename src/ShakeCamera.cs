/*
 * Shows a GUI control hint that takes an up, down or neutral sprite from one axis of Control and
 * can be jiggled around its start position. Update picks the sprite each frame; FixedUpdate
 * applies a new random offset each physics step during a shake and returns to the start position
 * when it ends. With the GUI preference off, the Image is removed and both update methods do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShakeCamera : MonoBehaviour
{
    public Sprite upTexture;
    public Sprite downTexture;
    public Sprite neutralTexture;
    public Sprite upTextureDesktop;
    public Sprite downTextureDesktop;
    public Sprite neutralTextureDesktop;
    public float shakingTime = .5f;
    private Vector2 shakeAmount = new Vector2(2f, 2f);
    private Vector2 shaking = new Vector2();
    private float lastShake = 0;
    private bool shake = false;
    private Vector3 originalPos;
    public bool front;
    private Image image;
    private bool guiOn = true;

    void Start()
    {
        Logic l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
        originalPos = transform.position;
        image = GetComponent<Image>();
        if (!l.prefs.guiOn)
        {
            // guiOn is cleared with the Image so Update does not touch the removed component.
            Destroy(image);
            guiOn = false;
        }

        // The desktop sprites always replace the ones set in the inspector, on any platform.
        upTexture = upTextureDesktop;
        downTexture = downTextureDesktop;
        neutralTexture = neutralTextureDesktop;
    }

    void Update()
    {
        if (guiOn)
        {
            // front chooses which shared axis this hint shows.
            int state = front ? Control.frontState : Control.backState;

            if (state == 1)
                image.sprite = upTexture;
            else if (state == -1)
                image.sprite = downTexture;
            else image.sprite = neutralTexture;

            // Keeps the hint image at its anchor between shakes; a shake moves the whole object.
            if (!shake && image.rectTransform.anchoredPosition != Vector2.zero) image.rectTransform.anchoredPosition = Vector2.zero;
        }
    }

    void FixedUpdate()
    {
        if (guiOn)
        {
            if (shake && Time.time - lastShake < shakingTime)
            {
                shaking = new Vector2(Random.Range(-shakeAmount.x, shakeAmount.x), Random.Range(-shakeAmount.y, shakeAmount.y));
            }
            else if (shake)
            {
                shake = false;
                shaking = new Vector2(0, 0);
            }
            // The position is rebuilt from originalPos each step, so offsets do not add up; after
            // a shake, shaking is zero and the object returns to where it started.
            transform.position = new Vector3(originalPos.x + shaking.x, originalPos.y + shaking.y, originalPos.z);
        }
    }

    private void Shake(Vector2 newShake)
    {
        // Starts the shake window that FixedUpdate measures against shakingTime.
        lastShake = Time.time;
        shake = true;
    }

}
