/*
 * Sets a fixed visible world width for a GUI camera and snaps objects to its top or bottom edge.
 */
using UnityEngine;

public class CameraGUI : MonoBehaviour {
    /// <summary>
    /// The object's centre goes two-thirds of its world height plus margin inside the chosen edge,
    /// measured from this camera's position and orthographicSize.
    /// </summary>
    public void Align(GameObject g, bool top, float margin)
    {
        if (top)
        {
            g.transform.position = new Vector3(g.transform.position.x,
                this.transform.position.y + GetComponent<Camera>().orthographicSize - ((g.transform.lossyScale.y * 2) / 3) - margin, g.transform.position.z);
        }
        else
        {
            g.transform.position = new Vector3(g.transform.position.x,
                this.transform.position.y - GetComponent<Camera>().orthographicSize + ((g.transform.lossyScale.y * 2) / 3) + margin, g.transform.position.z);
        }
    }

    Vector3 sPos;

    private float w = 20;

    private void Awake()
    {
        // Example: 1920x1080 gives r 0.5625 and orthographicSize 5.625, a view 11.25 high and
        // exactly w = 20 wide.
        float r = (float)Screen.height / Screen.width;
        GetComponent<Camera>().orthographicSize = r * w / 2;
    }
}
