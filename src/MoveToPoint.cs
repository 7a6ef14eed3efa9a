using UnityEngine;

/// <summary>
/// A menu character that walks to the point of its state.
/// </summary>
public class MoveToPoint : MonoBehaviour {

	public enum PlayerMenuState { idle, working, train }

	/// <summary>
	/// One point per state, indexed by the state.
	/// </summary>
	public Transform[] points;
	public float duration = 1f;
	public bool moving;

	Vector3 from;
	Vector3 to;
	float time;

	public void SetState (PlayerMenuState s) {
		from = transform.position;
		to = points[(int)s].position;
		time = 0;
		moving = true;
	}

	void Update () {
		if (moving) {
			time += Time.deltaTime;
			float k = Mathf.Min (1f, time / duration);
			transform.position = Vector3.Lerp (from, to, Easing.Quadratic.InOut (k));
			if (k >= 1f)
				moving = false;
		}
	}
}
