/*
 * Static constants for colors, parallax and background scaling, read without an instance.
 */
using UnityEngine;

public class Values : MonoBehaviour {

	/// <summary>
	/// Channels are written as 0–255 values divided by 255 to fit Color's 0–1 range.
	/// </summary>
	public static Color background = new Color(238/255f, 228/255f, 225/255f);
	public static Color titleBackground = new Color(178/255f, 204/255f, 211/255f);
	public static Color disabled = new Color(0.13f, 0.13f, 0.13f);


	public static Color transparent = new Color (0f, 0f, 0f, 0f);

	public static Color whiteTransparent = new Color (1f, 1f, 1f, 0f);

   	public static float parallaxFactorY = 1.015f;
	public static float parallaxFactorX = 1.01f;
	public static float addedParallax = 7f;
	public static int parallaxLevels = 4;

	public static Vector3 backgroundScale = new Vector3(2.25f, 1.8125f, 1f);
	/// <summary>
	/// Component-wise reciprocal of backgroundScale, computed once at static initialization, so it
	/// does not follow later changes to backgroundScale.
	/// </summary>
	public static Vector3 inverseBackgroundScale = new Vector3(1/backgroundScale.x, 1/backgroundScale.y, 1f);
}
