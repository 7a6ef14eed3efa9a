/*
 * Drives a button's Animator "hover" and "down" flags from mouse events, and clears them when the
 * mouse button is released or, on mobile, when no touch remains.
 */
using UnityEngine;

public class ButtonAnimator : MonoBehaviour {
	
	public Animator anim;
	public bool worksOnDesktop = true;
	
	void Start () {
	
		if (anim == null) anim = GetComponent<Animator>();
		
		// On desktop with worksOnDesktop off, only this component is removed and the button object
		// stays.
		if (!Application.isMobilePlatform && !worksOnDesktop) Destroy(this);
	}
	
	void Update () {
	
		if (Application.isMobilePlatform)
		if (Input.touches.Length == 0) {
			anim.SetBool("down", false);
			anim.SetBool("hover", false);
		}
		
		if (Input.GetMouseButtonUp(0)) {
			anim.SetBool("down", false);
		}
	}
	
	void OnMouseEnter () {
		anim.SetBool("hover", true);
	}
	
	void OnMouseExit () {
		anim.SetBool("hover", false);
	}
	
	void OnMouseDown () {
		anim.SetBool("down", true);
	}
}
