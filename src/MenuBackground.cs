using UnityEngine;

/// <summary>
/// The world chosen in the menu, 0 forest, 1 city, 2 cliff, 3 night; one backdrop each.
/// </summary>
public class MenuBackground : MonoBehaviour {

	public int world;
	public GameObject[] worlds;

	Logic l;

	void Start () {
		l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
		Show ();
	}

	/// <summary>
	/// Steps to the next (down) or previous world, only onto one that some train has reached.
	/// </summary>
	public void Change (bool down) {
		int w = MathUtils.clampMod (world + (down ? 1 : -1), 4);
		for (int t = 0; t < 3; t++) {
			if (l.unlocked[t, w])
				world = w;
		}
		Show ();
	}

	void Show () {
		for (int i = 0; i < worlds.Length; i++)
			worlds[i].SetActive (i == world);
	}
}
