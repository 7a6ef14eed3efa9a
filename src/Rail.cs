using UnityEngine;

/// <summary>
/// One lane of a track piece. Junction rails let a car change lane; one-pass rails switch their
/// direction every time a car goes over them and show it with their DirectionLight children.
/// </summary>
public class Rail : MonoBehaviour {

	public enum RailType { open, up, down, just_up, just_down, three }

	public RailType type;
	public bool onePass;
	public int passState;
	/// <summary>
	/// Lane index inside the piece.
	/// </summary>
	public int height;

	public void SetState (int s) {
		passState = s;
		// DirectionLight.SetState is private, so the state goes by message.
		foreach (DirectionLight d in GetComponentsInChildren<DirectionLight>())
			d.SendMessage ("SetState", s);
	}
}
