/*
 * Moves a background layer each frame to follow the camera by a fraction set by parallax. A
 * vertical offset grows from the smoothed front and back control input, scaled by music groove.
 * After death, a horizontal shake decays over three seconds.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour {
	public Vector2 parallax;
	
	private Vector3 pos;
	
	private float baseY;
	
	private float deltaY;
	private float deltaX;
	
	private float controlDeltaY;
	
	private Logic l;

	void Start () {
		l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
	}
	
	void Update () {
		float push = (Control.frontState+Control.backState)/2f;
		
		controlDeltaY = Mathf.Lerp(controlDeltaY, push, Time.deltaTime*5);

        float groove = l.GetMusicGroove(Time.deltaTime);

        // Even small input gives half the groove in its direction, plus half the groove scaled by
        // the input.
        float newDelta = (controlDeltaY != 0 ? Mathf.Sign(controlDeltaY) : 0) * groove * 0.5f + groove * controlDeltaY * 0.5f;

        deltaY = Mathf.Lerp(deltaY, newDelta, Time.deltaTime * 5);
		
		if (l.GetDeadTime() != 0){
			// Shakes with a two-second period and fades to 0 once three seconds have passed since
			// death.
			deltaX = Mathf.Lerp(Mathf.Sin((Time.time-l.GetDeadTime())* Mathf.PI), 0, (Time.time - l.GetDeadTime())/3);
		}
		else deltaX = 0;
		
		
		pos = transform.position;
        // With parallax.y 1 the layer stays at -baseY; with 0 it follows the camera exactly.
        pos.y = -baseY + (Camera.main.transform.position.y + baseY) * (1 - parallax.y) +
			(parallax.y - 1)*Values.addedParallax*deltaY;
		
		pos.x = Camera.main.transform.position.x * (1 - parallax.x) +
			(parallax.x - 1)*Values.addedParallax*deltaX;
		
		transform.position = pos;
	}
	
	public void SetBaseY(float newY){
		baseY = newY;
	}
}
