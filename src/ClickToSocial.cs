/*
 * On mobile, a click shows achievements through the Logic object's SocialPlatforms; elsewhere it
 * opens the store page in a browser.
 */
using UnityEngine;

public class ClickToSocial : MonoBehaviour {

	public bool android = true;

	void OnMouseDown () {
		if (Application.isMobilePlatform) GameObject.FindGameObjectWithTag("Logic").GetComponent<SocialPlatforms>().ShowAchievements();
		else Application.OpenURL("https://play.google.com/store/apps/details?id=com.ralreza.mtd");
	}
}
