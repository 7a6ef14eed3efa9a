/*
 * In Awake, spawns each listed prefab only when no object has its name, and names the copy to
 * match so later checks find it.
 */
using UnityEngine;

public class OneTimeInstantiate : MonoBehaviour {

	public GameObject[] toInstantiate;
	void Awake () {
		for (int i = 0; i < toInstantiate.Length; i++) {
			GameObject found = GameObject.Find (toInstantiate [i].name);
			if (found == null) {
				found = Instantiate (toInstantiate [i]);
				found.name = toInstantiate [i].name;
			}
			found = null;
		}
	}

}
