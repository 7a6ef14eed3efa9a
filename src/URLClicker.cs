/*
 * Clicking this object's collider opens URL, skipping an empty string.
 */
using UnityEngine;

public class URLClicker : MonoBehaviour {

    public string URL;

    void OnMouseDown()
    {
        if (URL.Length > 0)
            Application.OpenURL(URL);
    }
}
