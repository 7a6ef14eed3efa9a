/*
 * Puts this particle system's renderer on the Smoke sorting layer and sets its material texture to
 * smokeTex.
 */
using UnityEngine;

public class Smoke : MonoBehaviour {

    public Texture2D smokeTex;

	// Use this for initialization
	void Start () {
		this.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Smoke";
		this.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.mainTexture = smokeTex;
	}

}
