/*
 * Clicking this object loads the scene named credits by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClickToCredits : MonoBehaviour {


	void OnMouseDown () {
		SceneManager.LoadScene("credits");
	}
}
