/*
 * Turns a vertical mouse drag into one world change for each 2 world units of travel.
 */
using UnityEngine;

public class DragToChangeWorld : MonoBehaviour {

	public MenuBackground menu;

	Vector3 mousePos;
	Vector3 deltaPos;

	bool mouseDown = false;

	const float MIN_DRAG = 2.0f;


	void Update () {
		if (Input.GetMouseButtonUp(0)) {
			mouseDown = false;
		}
	}

	void OnMouseDrag () {
		
		if (!mouseDown) {
			mouseDown = true;
			mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		
		deltaPos = Camera.main.ScreenToWorldPoint(Input.mousePosition)-mousePos;

		// Clearing mouseDown makes the next drag frame take a new origin, so dragging 4.2 units
		// down from the start steps down twice.
		if (deltaPos.y > MIN_DRAG) {
			mouseDown = false;
			menu.Change(false);
		}
		if (deltaPos.y < -MIN_DRAG) {
			mouseDown = false;
			menu.Change(true);
		}
	}
}
