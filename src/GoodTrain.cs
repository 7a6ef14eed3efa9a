using UnityEngine;

/// <summary>
/// Controls good train (show if the other fails)
/// Set it to move.
/// </summary>
public class GoodTrain : MonoBehaviour
{
	public Rail goodRail;

	/// <summary>
	/// Makes the replacement train's rail passable and sets it to upward only.
	/// </summary>
	public void Init()
	{
		goodRail.passState=1;
		goodRail.type=Rail.RailType.just_up;
	}
}
