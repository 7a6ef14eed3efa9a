/*
 * Keeps the main camera following the object tagged "Train", holding it a set share of the visible
 * width from the left edge and sizing the orthographic view from the game mode. CheckCameraFactor
 * derives margin and orthographicSize from the screen ratio, camScale and Logic.GetMode(); Update
 * reruns it whenever the pixel size changes. Update then builds the target position in
 * rightPosition and either moves there or blends a random shake offset back into it.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public float wantedLeftPercentage = 25;

    private Transform player;
    public Vector2 camScale;
    private float margin;
    private float ratio;
    private float lastShake = 0;
	private float shakingTime = .5f;
	private float factor;
	private Vector2 shakeAmount = new Vector2 (.7f, .7f);
	private bool shake = false;
	private Vector3 shakePosition = new Vector3();
	private Vector3 rightPosition = new Vector3();
    private Logic l;
    private Vector2Int res;

	private void Start () 
	{
        player = GameObject.FindGameObjectWithTag("Train").transform;
        l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();

        // CheckCameraFactor must run before margin is read below, because margin is only set
        // there.
        CheckCameraFactor();

        rightPosition.x = player.position.x + margin;
        rightPosition.y = player.position.y;
        rightPosition.z = transform.position.z;

    }

    private void Update()
    {
        if(Camera.main.pixelWidth != res.x || Camera.main.pixelHeight != res.y)
        {
            CheckCameraFactor();
        }

        // Mathf.Max keeps the camera from going further left than margin * 2, so the train may
        // drift left on screen near the start.
        rightPosition.x = Mathf.Max(margin * 2, player.position.x + margin);
        // Vertical follow eases toward the train instead of snapping, so small bumps are smoothed
        // out.
        rightPosition.y = Mathf.Lerp(rightPosition.y, player.position.y, Time.deltaTime);
        rightPosition.z = transform.position.z;

        if (shake && Time.time - lastShake < shakingTime)
        {
            shakePosition.x = rightPosition.x + Random.Range(-shakeAmount.x, shakeAmount.x);
            shakePosition.y = rightPosition.y + Random.Range(-shakeAmount.y, shakeAmount.y);
            shakePosition.z = rightPosition.z;
            // The interpolation factor rises from 0 to 1 over shakingTime, so the random offset
            // fades out and the view settles on rightPosition.
            transform.position = Vector3.Lerp(shakePosition, rightPosition, (Time.time - lastShake) / shakingTime);
        }
        else if (shake)
        {
            shake = false;
            transform.position = rightPosition;
        }
        else transform.position = rightPosition;
    }

    private void Shake(Vector2 newShake) {
		lastShake = Time.time;
		shake = true;
		shakeAmount = newShake;
	}

    /// <summary>
    /// Example: camScale.x 20, mode 2 gives factor 1.5, targetWidth 30, realWidth 30 * 100 / 75 =
    /// 40 and margin 10; at 16:9 the height is 22.5, so orthographicSize is 11.25.
    /// </summary>
    private void CheckCameraFactor()
    {
        res = new Vector2Int(Camera.main.pixelWidth, Camera.main.pixelHeight);
        ratio = (float)res.x / res.y;
        factor = l.GetMode();
        factor *= 0.25f;
        factor += 1;

        float targetWidth = (camScale.x * factor);
        float realWidth = targetWidth * 100 / (100 - wantedLeftPercentage);
        float targetHeight = realWidth / ratio;
        margin = realWidth * wantedLeftPercentage / 100;

        Camera.main.orthographicSize = targetHeight / 2;
    }
}
