/*
 * Turns a vertical mouse drag into one train change for each 1.5 world units of travel.
 */
using UnityEngine;

public class DragToChangeTrain : MonoBehaviour {

	public MenuRails menu;

	Vector3 mousePos;
	Vector3 deltaPos;

	bool mouseDown = false;

	const float MIN_DRAG = 1.5f;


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
		
		// Clearing mouseDown makes the next drag frame take a new origin, so dragging 3.2 units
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
