/*
 * Opens a train's leaderboard when its star is clicked.
 */
using UnityEngine;

public class LeaderBoardStar : MonoBehaviour {

	public MenuRails rails;
	public int which;

	SocialPlatforms socials;

	// Use this for initialization
	void Start () {
		socials = GameObject.FindGameObjectWithTag("Logic").GetComponent<SocialPlatforms>();
	}
	
	void OnMouseDown () {
		// Clicks are ignored unless the rails menu currently shows the train whose index this star
		// holds in which.
		if (rails.train == which) socials.ShowLeaderBoard(which);
	}
}
