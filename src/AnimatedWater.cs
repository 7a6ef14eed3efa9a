/*
 * Each frame, passes the main camera's position and an offset vector to the water's shared
 * material. The offset's y follows smoothed control input scaled by the music groove. Its x is a
 * sine wobble that fades out after death.
 */
using UnityEngine;

public class AnimatedWater : MonoBehaviour {

	Vector4 position;
	Logic l;
	Renderer rend;
	float deltaY;
	float controlDeltaY;

	// Use this for initialization
	void Start () {
		l = GameObject.FindGameObjectWithTag ("Logic").GetComponent<Logic> ();
		position = new Vector4 ();
		rend = GetComponent<Renderer> ();
	}

	// Update is called once per frame
	void Update () {
		position.x = Camera.main.transform.position.x;
		position.y = Camera.main.transform.position.y;
		position.z = Camera.main.transform.position.z;
		rend.sharedMaterial.SetVector ("cameraPosition", position);

		float controlDelta = (Control.frontState + Control.backState) / 2f;
		// Lerp by deltaTime*5 eases toward the target, so at 60 fps each frame closes about 8% of
		// the gap.
		controlDeltaY = Mathf.Lerp (controlDeltaY, controlDelta, Time.deltaTime * 5f);


		float groove = l.GetMusicGroove (Time.deltaTime);

		// Any nonzero input adds a full half-groove in its direction plus a part proportional to
		// the input; e.g. controlDeltaY 0.5 and groove 1 give 0.5+0.25=0.75.
		float changedDeltaY = (controlDeltaY != 0 ? Mathf.Sign (controlDeltaY) : 0) * groove * 0.5f + (groove) * controlDeltaY * 0.5f;
		
		deltaY = Mathf.Lerp (deltaY, changedDeltaY, 
			Time.deltaTime * 5f);

		float deadToll;
		if (l.GetDeadTime () != 0) {
			// Elapsed seconds times pi gives one sine cycle every 2 seconds, blended toward 0 over
			// 3 seconds; Mathf.Lerp clamps t, so after 3 s the wobble is 0.
			deadToll = Mathf.Lerp (Mathf.Sin ((Time.time - l.GetDeadTime ()) * Mathf.PI),
				0, (Time.time - l.GetDeadTime ()) / 3);
		} else {
			deadToll = 0;
		}

			
		rend.sharedMaterial.SetVector ("ownPosition", new Vector3 (deadToll * 0.25f, deltaY * 0.25f, 0));
	}

}
