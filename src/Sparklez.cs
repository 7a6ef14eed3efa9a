/*
 * Puts this particle system's renderer on the Sparklez sorting layer and sets its material texture
 * to sprite.
 */
using UnityEngine;

public class Sparklez : MonoBehaviour {

	public Texture2D sprite;

	// Use this for initialization
	void Start () {
		this.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Sparklez";
		this.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.mainTexture = sprite;
	}

}
