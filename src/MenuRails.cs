using UnityEngine;

/// <summary>
/// The train chosen in the menu: 0 cart, 1 steam, 2 high_speed.
/// </summary>
public class MenuRails : MonoBehaviour {

	public int train;
	public GameObject[] trains;

	Logic l;

	void Start () {
		l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
		Show ();
	}

	/// <summary>
	/// Steps to the next (down) or previous train, only onto an unlocked one.
	/// </summary>
	public void Change (bool down) {
		int t = MathUtils.clampMod (train + (down ? 1 : -1), 3);
		if (l.unlocked[t, 0])
			train = t;
		Show ();
	}

	void Show () {
		for (int i = 0; i < trains.Length; i++)
			trains[i].SetActive (i == train);
	}
}
