/*
 * Clicking steps the linked MenuBackground world selection in the direction set by down.
 */
using UnityEngine;

public class ClickChangeWorld : MonoBehaviour {

	public MenuBackground menu;
	public bool down;

	void OnMouseDown () {
		menu.Change (down);
	}
}
