/*
 * Clicking steps the linked MenuRails train selection in the direction set by down.
 */
using UnityEngine;

public class ClickChangeTrain : MonoBehaviour {

	public MenuRails menu;
	public bool down;

	void OnMouseDown () {
		menu.Change (down);
	}
}
