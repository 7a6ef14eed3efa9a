using UnityEngine;

public class DestroyOnDistance : MonoBehaviour {
	//Pre
	public bool isPreset;
	private RailPreset preset;

	//Pos
	private float radius = 40;

	void Start () {
		if(isPreset)
			preset = this.gameObject.GetComponent<RailPreset>();
	}


	void Update () {
		if(!isPreset) 
		{
			// Plain objects are removed 40 units behind the camera.
			if (Camera.main.transform.position.x - this.transform.position.x > radius) 
			{
				Destroy (this.gameObject);
			}
		}
		else 
		{
			//if the whole prefab exited the screen, destroy it
			//we are assuming going from left to right
			if(Camera.main.transform.position.x - preset.exits[0].gameObject.transform.position.x > radius - radius * 0.1f)
				Destroy(this.gameObject);
		}
	}
}
