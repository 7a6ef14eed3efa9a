/*
 * Sets this particle system's renderer to the sorting layer named in layerName and its material
 * texture to sprite.
 */
using UnityEngine;

public class SpriteParticle : MonoBehaviour {

	public string layerName;
	public Texture2D sprite;

	// Use this for initialization
	void Start () {
		this.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = layerName;
		this.GetComponent<ParticleSystem>().GetComponent<Renderer>().material.mainTexture = sprite;
	}

}
