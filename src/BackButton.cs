using UnityEngine;
using UnityEngine.SceneManagement;

public class BackButton : MonoBehaviour {

	public GameObject toDestroy;

	void Awake() {
		DestroyImmediate(toDestroy);
	}

	public void Back() {
		// Leaving a paused run resumes time and sound first, as Record.Quit does.
		if (Time.timeScale == 0) FindObjectOfType<Record>().TooglePause();
		// Loads the scene one build index before the active one, so this relies on the build
		// order; at index 0 the index would be -1.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
	}
}
