/*
 * Clicking asks the Logic object found by tag to reset achievements through its debug method.
 */
using UnityEngine;

public class DebugRestartAchievements : MonoBehaviour {

	Logic logic;

	void Start () {
		logic = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
	}

	void OnMouseDown () {
		logic.DebugResetAchievements();
	}
}
