/*
 * Start does one of two things, depending on fromPrefab. If it is false, it loads a copy from
 * Resources by this object's name, hands over its parent, local position and state, and hides and
 * disables this object. If it is true, it sends state to the Animator.
 */
using UnityEngine;

public class DirectionLight : MonoBehaviour {

	public int state;
	Animator anim;

	bool fromPrefab = true;

	void Start () {
		if (!fromPrefab) 
		{
			GameObject newLight = (GameObject)Instantiate(Resources.Load(this.gameObject.name, typeof(GameObject)));

			newLight.transform.parent = this.transform.parent;
			newLight.transform.localPosition = this.transform.localPosition;

			newLight.GetComponent<DirectionLight>().state = this.state;
			// Setting fromPrefab true on the copy means its own Start takes the Animator branch
			// instead of cloning itself again.
			newLight.GetComponent<DirectionLight>().fromPrefab = true;

			Destroy(this);
			this.GetComponent<Renderer>().enabled = false;
			Destroy(this.GetComponent<Animator>());

		}
		else 
		{
			anim = this.GetComponent<Animator>();
			anim.SetInteger("state", state);
		}
	}

	void SetState(int s)
	{
		state = s;
		if(anim)
			anim.SetInteger("state", state);
	}
}
