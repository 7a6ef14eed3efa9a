using UnityEngine;

/// <summary>
/// A track piece: the rails a car enters and leaves by, and the lane limits of each column for the
/// background.
/// </summary>
public class RailPreset : MonoBehaviour {

	public enum Difficulty { easy, medium, hard }

	public Rail[] enterings;
	public Rail[] exits;
	/// <summary>
	/// One per column: x the top, y the bottom lane height.
	/// </summary>
	public Vector2[] limits;
	public float width;
	public float outHeight;
	public Difficulty difficulty;
}
