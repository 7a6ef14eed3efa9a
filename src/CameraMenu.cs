/*
 * Scrolls the menu camera sideways by mouse or touch drag, with a glide that slows once the drag
 * is released. RecalculateForResolution places world x = 0 at the left screen edge and works out
 * world units per pixel; Update reruns it when the resolution changes. Each frame, the drag delta
 * or the decaying velocity moves the target x, which is clamped between minX and maxX. When x
 * crosses minX * changeFactor, every MoveToPoint in others is told the new menu state.
 */
using UnityEngine;

public class CameraMenu : MonoBehaviour { 

    public MoveToPoint[] others;

    private Vector2Int res;

    private float minX;
    private float maxX = 15.17f;

    private float pixelToWorld;

    private Vector3 to = new Vector3();
    private float changeFactor = 1.3f;

    private MoveToPoint.PlayerMenuState state;

    private Vector3 lastMousePos = new Vector3();
    private Vector3 deltaMousePos = new Vector3();
    private Vector3 vel = new Vector3();

	private void Start () {
        RecalculateForResolution();
    }

    private void RecalculateForResolution()
    {
        res = new Vector2Int(Camera.main.pixelWidth, Camera.main.pixelHeight);
        float ratio = (float)res.x / res.y;
        // minX is half the visible width, so a camera at x = minX shows world x = 0 on its left
        // edge.
        minX = Camera.main.orthographicSize * ratio;
        // pixelToWorld is world units per screen pixel, used to turn drag distances into camera
        // movement.
        pixelToWorld = minX / (res.x / 2);
        to = new Vector3(minX, 0, transform.position.z);
        transform.position = to;
    }
    
	private void Update () {
        if (res.x != Camera.main.pixelWidth || res.y != Camera.main.pixelHeight)
        {
            RecalculateForResolution();
        }

        // Velocity decays toward zero every frame, so a released drag slows down and stops.
        vel = Vector3.Lerp(vel, Vector3.zero, Time.deltaTime * 3);

        if (Input.GetMouseButtonDown(0))
        {
            MouseDown(Input.mousePosition);
        }
        else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            MouseDown(Input.GetTouch(0).position);
        }
        else if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            // Touch position is used when any touch exists, otherwise the mouse position.
            MouseMove(Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition);
        }
        else
        {
            // sliding into stop
            to.x += vel.x * Time.deltaTime;
            // Clearing the delta here means the line below adds nothing after release, leaving
            // only the glide.
            deltaMousePos.x = 0;
        }
        to.x += deltaMousePos.x * pixelToWorld;
        // Clamping to [minX, maxX] stops both the drag and the glide at the scroll limits.
        to.x = Mathf.Max(minX, Mathf.Min(maxX, to.x));
        transform.position = to;

        switch (state)
        {
            case MoveToPoint.PlayerMenuState.idle:
                // Example: with minX 9 the switch to working happens beyond x 11.7, and back to
                // idle at or below it.
                if(to.x > minX * changeFactor)
                {
                    state = MoveToPoint.PlayerMenuState.working;
                    for (int i = 0; i < others.Length; i++)
                    {
                        others[i].SetState(state);
                    }
                }
                break;
            case MoveToPoint.PlayerMenuState.working:
                if (to.x <= minX * changeFactor)
                {
                    state = MoveToPoint.PlayerMenuState.idle;
                    for (int i = 0; i < others.Length; i++)
                    {
                        others[i].SetState(state);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resetting the delta on press stops the jump from the last drag point to the new touch.
    /// </summary>
    private void MouseDown(Vector3 newPos)
    {
        lastMousePos = newPos;
        deltaMousePos = Vector3.zero;
    }

    private void MouseMove(Vector3 newPos)
    {
        // The delta is old minus new, so dragging left moves the camera right.
        deltaMousePos = lastMousePos - newPos;
        lastMousePos = newPos;

        // Velocity is a running blend, 90% old and 10% of the current drag speed in world units
        // per second, capped at 30 either way.
        vel = vel * 0.9f + 0.1f * deltaMousePos * pixelToWorld / Time.deltaTime;

        if(Mathf.Abs(vel.x) > 30)
        {
            vel.x = 30 * (vel.x < 0 ? -1 : 1);
        }
    }

}
