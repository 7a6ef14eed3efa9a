using UnityEngine;

/// <summary>
/// Background tile art and the live tile grid that BackgroundGenerator paints. Sits on the Logic
/// object, so the patterns are read once and kept across scenes; the grid is laid again for each
/// game scene by Reposition.
/// </summary>
public class PersistentBackground : MonoBehaviour {

	public int sizeX, sizeY;
	public int backgroundX, backgroundY;
	public GameObject anchor;
	/// <summary>
	/// [column, row, parallax level]
	/// </summary>
	public GameObject[,,] currentBackground;

	// Tile index maps: the tile index of each pixel is in its red channel.
	public Texture2D cityPattern, nightPattern, cliffPattern;
	public Texture2D forestCityTransition, cityCliffTransition, cliffNightTransition;

	public Color32[] patternCity, patternNight, patternCliff;
	public Color32[] transForestCity, transCityCliff, transCliffNight;
	public int patternWidth, patternHeight;

	/// <summary>
	/// Per tile index, one sprite per parallax level.
	/// </summary>
	public Sprite[][] sprites;

	public Sprite[] grass0, grass1, bush0, bush1, tree0, tree1, tree2;
	public Sprite[] afterBush0, afterBush1, trainCrossing, floor;
	public Sprite[] cityBushMiddle, cityBushUp, cityBushDown;
	public Sprite[] cityBushDiagonalUpLeft, cityBushDiagonalUpRight, cityBushDiagonalDownLeft, cityBushDiagonalDownRight;
	public Sprite[] riftFloorMiddle, riftEdge0, riftEdge1, riftEdge2, riftEdge3;
	public Sprite[] afterEdge0, afterEdge1, afterEdge2, afterEdge3;
	public Sprite[] riftEdgeDiagonalUp, riftEdgeDiagonalDown, nullSprite;
	public Sprite[] nightRailMiddle;
	public Sprite[] nightRailDiagonalUpLeft, nightRailDiagonalUpRight, nightRailDiagonalDownLeft, nightRailDiagonalDownRight;

	void Awake () {
		patternCity = cityPattern.GetPixels32 ();
		patternNight = nightPattern.GetPixels32 ();
		patternCliff = cliffPattern.GetPixels32 ();
		transForestCity = forestCityTransition.GetPixels32 ();
		transCityCliff = cityCliffTransition.GetPixels32 ();
		transCliffNight = cliffNightTransition.GetPixels32 ();
		patternWidth = cityPattern.width;
		patternHeight = cityPattern.height;
	}

	/// <summary>
	/// Lays a new grid of tiles under the layers parallax0 ... parallaxN of the current scene; the
	/// columns start behind the origin, so backgroundX is below zero until all are painted.
	/// </summary>
	public void Reposition () {
		currentBackground = new GameObject[sizeX, sizeY, Values.parallaxLevels];
		for (int k = 0; k < Values.parallaxLevels; k++) {
			GameObject layer = GameObject.Find ("parallax" + k);
			if (k == 0)
				anchor = layer;
			for (int i = 0; i < sizeX; i++) {
				for (int j = 0; j < sizeY; j++) {
					GameObject tile = new GameObject ("tile");
					tile.AddComponent<SpriteRenderer> ();
					tile.transform.SetParent (layer.transform, false);
					tile.transform.localPosition = new Vector3 (i - sizeX, j - sizeY / 2, 0);
					currentBackground[i, j, k] = tile;
				}
			}
		}
		backgroundX = -sizeX;
		backgroundY = 0;
	}
}
