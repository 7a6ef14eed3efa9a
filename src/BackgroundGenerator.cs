using UnityEngine;

/// <summary>
/// Paints a wrapping grid of background tiles, one column per track unit, reusing the column that
/// scrolls off behind as the new column ahead.
/// </summary>
public class BackgroundGenerator : MonoBehaviour 
{
	// Transitions control variables
	int transitionTo = -1;
	int transitionIt;
	bool transitioning;

	/// <summary>
	/// lastLimit and lastLastLimit are stored in world Y (baseY added back); Generate and
	/// CheckYPosition subtract baseY on entry and re-add it on exit, so both must stay paired.
	/// </summary>
	Vector2 lastLimit;
	Vector2 lastLastLimit;

	/// <summary>
	/// Ring-buffer cursors: lastsX is the oldest column (the next to be moved forward) and lastsY
	/// the lowest row, both wrapped with MathUtils.mod.
	/// </summary>
	int lastsX;
	int lastsY;

	Vector2 delta;
	float baseY;

	Logic l;
	PersistentBackground bg;

	// Use this for initialization
	public void Init () 
	{
		/// Init the indexers of the potential "dirty" background
		lastsX = 0;
		lastsY = 0;

		l = GameObject.FindGameObjectWithTag ("Logic").GetComponent<Logic>();
		bg = l.gameObject.GetComponent<PersistentBackground>();

		lastLimit = new Vector2 (0, 0);
		lastLastLimit = new Vector2 (0, 0);

		// Reposition runs before the fill loop, which relies on backgroundX being below zero until
		// the whole grid has been painted.
		bg.Reposition ();

		baseY = 0;
		// Fill all the "dirty" background
		Vector2[] level = { new Vector2 (0, 0)};
		// Each call moves one column forward and adds 1 to backgroundX, so the loop ends once
		// every initially dirty column has been painted once.
		while (bg.backgroundX < 0) 
		{
			Generate (level, 0);
		}
    }

	/// Sets the world and the position where the transition must begin at
	public void SetTransitionTo(int world, float baseY)
	{
		// A negative world only ends the current transition; transitionTo is kept so the blend
		// keeps running until the next Generate clears it.
		transitioning = world >= 0;
		// If a second transition signal arrives, stop signaling the current one, but also begin the new one
		transitionTo = world < 0 ? transitionTo : world;
	}

	/// Function that allows all the background generation. It receives the levelLimits (array of vectors of limits of
	/// each level in entering rails) and the newBaseY (the x position so as the background rail gets aligned with the palyer rail)
	public void Generate(Vector2[] levelLimits, float newBaseY)
	{
		

        // Limits are kept relative to the new piece's height, so tile rows compare against rails
        // as if the piece started at zero.
        baseY = newBaseY;
		lastLimit.x -= baseY;
		lastLimit.y -= baseY;

		lastLastLimit.x -= baseY;
		lastLastLimit.y -= baseY;

        // Store the elements inside the level limits array
        int limitsCount = levelLimits.Length;
		// An empty array skips painting, but the lines after this block still index
		// levelLimits[Length - 1] and throw.
		if(limitsCount > 0)
		{
			/// Take the background 2D array axe X with the lastIndex variable
			int iX = MathUtils.mod(lastsX - 1, bg.sizeX);
			// Take all the background vertical index (all the 2D array axe Y)
			for(int j = 0; j < bg.sizeY; j++)
			{
				// Repaints the newest column that was placed last time, now that the following
				// limit is known, so its borders join the new piece.
				AssignSprite(iX, j, lastLastLimit, lastLimit, levelLimits[0]);
			}

			// transitionIt advances one pattern column per placed column; it indexes the
			// transition texture, so it must stay below patternWidth.
			if(transitionTo != -1)
			{
				// If transitioning to one world, increase the transition iterator
				transitionIt++;
				// When arrived at the position where the transition must finish, reset needed values
				if(!transitioning)
				{
					transitionIt = 0;
					transitionTo = -1;
				}
			}

			// rl walks the limits of the new piece, one per column moved forward.
			int rl = 0;
			// Iterate all the level limits for a level change
			while(limitsCount > 0)
			{
				// Recalculate the indexer current value with the lastBackgroundX indexer which stores the last iX used in the previous Generate function
				/// and see there are new indices which must be assingned
				/// First take the X indexer (Note that this is the last indexer, we have to use a new one after the assignments)
				iX = lastsX;
				/// Take all the background vertical index (all the 2D array axe Y)
				for(int j = 0; j < bg.sizeY; j++)
				{
					// Move the current background indices in X axe depending on background size in X
					Vector3 p = bg.currentBackground[iX, j, 0].transform.localPosition;
					// Jumps the oldest column forward by a full grid width; the same position is
					// copied to every parallax layer so the layers stay aligned.
					p.x += bg.sizeX;

					for (int k = 0; k < Values.parallaxLevels; k++)
                    {
						bg.currentBackground[iX, j, k].transform.localPosition = p;
					}

					// Assign new sprites to the new background tiles generated due to position moving
					if(rl < levelLimits.Length - 1)
					{
						// Assign last limit to the first level, last-last if level change
						/// Assign level limits to the current level (to unify style, the Y one would do as well)
						/// If the limit is not from the last level, assign that limit, else take the current for do not modify the next level
						AssignSprite(iX, j, rl == 0 ? lastLimit : levelLimits[rl-1], levelLimits[rl], 
							(rl == levelLimits.Length - 1) ? levelLimits[rl] : levelLimits[rl+1]);
					}
				}
				// Assignation done, increase last indexer in X axe
				lastsX = MathUtils.mod(lastsX + 1, bg.sizeX);
				limitsCount--;
				// The last column is left unpainted here and gets painted on the next call, when
				// its next limit is known.
				if(rl < levelLimits.Length - 1 && transitionTo != -1)
				{
					// If transitioning to one world, increase the transition iterator
					transitionIt++;
				}

				rl++;
			}
			// Add the number of tiles moved to the backgroundX
			bg.backgroundX += levelLimits.Length;
		}

        /// Some boundary thingies
        if (levelLimits.Length > 1)
        {
            // With one limit, the previous lastLimit becomes lastLastLimit; baseY is added because
            // the values were made relative on entry.
            lastLastLimit.x = levelLimits[levelLimits.Length - 2].x + baseY;
            lastLastLimit.y = levelLimits[levelLimits.Length - 2].y + baseY;
        }
        else
        {
            lastLastLimit.x = lastLimit.x + baseY;
            lastLastLimit.y = lastLimit.y + baseY;
        }
        lastLimit.x = levelLimits[levelLimits.Length - 1].x + baseY;
		lastLimit.y = levelLimits[levelLimits.Length - 1].y + baseY;
	}

	public void CheckYPosition()
	{
		// Camera height in tile units; for example y 12.4 with scale 1 rounds to row 12.
		int backgroundY = Mathf.RoundToInt (Camera.main.transform.position.y / bg.anchor.transform.lossyScale.y);

		int difference = backgroundY - bg.backgroundY;

		if (difference != 0) 
		{
			lastLimit.x -= baseY;
			lastLimit.y -= baseY;

			while (difference != 0) 
			{
				// Moving up reuses the lowest row, and moving down reuses the row just below
				// lastsY, which is the top one.
				int j = difference > 0 ? lastsY : MathUtils.mod(lastsY - 1, bg.sizeY);

				for (int i = 0; i < bg.sizeX; i++) 
				{
					// Starts at the oldest column so that i counts from the back of the track to
					// the front.
					int x = (i + lastsX) % bg.sizeX;
					// Move the current background indices in X axe depending on background size in X
					Vector3 p = bg.currentBackground[x, j, 0].transform.localPosition;
					p.y += difference > 0 ? bg.sizeY : -bg.sizeY;

					for (int k = 0; k < Values.parallaxLevels; k++)
	                {
						bg.currentBackground[x, j, k].transform.localPosition = p;
					}

					// Only the front half is repainted, using lastLimit for all three limits
					// because the real limits of older columns are no longer stored.
					if(i > bg.sizeX / 2)
                    {
                        AssignSprite(x, j, lastLimit, lastLimit, lastLimit);
					}
				}
					
				lastsY = MathUtils.mod(lastsY + (difference > 0 ? 1: -1), bg.sizeY);
				// Moves one row per step toward zero, so a jump of several rows recycles that many
				// rows.
				difference -= difference > 0 ? 1 : - 1;
			}
			lastLimit.x += baseY;
			lastLimit.y += baseY;

			bg.backgroundY = backgroundY;
		}
	}

	/// Function which assigns the corresponding sprites to a 2D grid loaded in the background generator. It takes the
	/// index values of that sprite (in 2D grid) and the level limits
    private void AssignSprite(int i, int j, Vector2 lastLimits, Vector2 levelLimits, Vector2 nextLimits)
    {
		Vector3 r = bg.currentBackground[i, j, 0].transform.localPosition;

		float rand = Random.Range (0.0f, 1.0f);
		// Height of the tile relative to the current piece's base, rounded to whole tiles.
		float y = Mathf.Round (r.y - baseY);

		if (transitionTo >= 0) 
		{
			// Get the current position with the transition base number in pixels
			int pos = MathUtils.clampMod ((int)y + bg.patternHeight / 2, bg.patternHeight);
			switch (transitionTo) 
			{
			case 0: // Forest-city
				// New generation position = iterator + tile position
				int n = bg.transForestCity [bg.patternWidth - 1 - transitionIt + pos * bg.patternWidth].r;

				// Reading backwards mirrors the image, so these tile pairs are swapped to keep
				// their left/right facing correct.
				if (n >= 26 && n <= 29)
				{
					if (n == 26)
						n = 27;
					else if (n == 27)
						n = 26;
					else if (n == 28)
						n = 29;
					else if (n == 29)
						n = 28;
				}

				SetSprite(i, j, bg.sprites[n]);
				break;
			case 1: // City-forest
				SetSprite(i, j, bg.sprites [bg.transForestCity [transitionIt + pos * bg.patternWidth].r]);
				break;
			case 2: // City-cliff
				SetSprite(i, j, bg.sprites [bg.transCityCliff [transitionIt + pos * bg.patternWidth].r]);
				break;
			case 3: // Cliff-night
				SetSprite(i, j, bg.sprites [bg.transCliffNight [transitionIt + pos * bg.patternWidth].r]);
				break;
			}
		} 
		else if (l.world == 0) // Forest
		{
			// If the position of the tile is inside a level limit, assign grass
			if (y < levelLimits.x + 2 && y > levelLimits.y - 2) 
			{
				if (rand < 0.5f)
					SetSprite(i, j, bg.grass0);
				else
					SetSprite(i, j, bg.grass1);
			} 
			// If the position of the tile is near a level bound, assign bush
			else if (y < levelLimits.x + 3 && y > levelLimits.y - 3)
			{
				if (rand < 0.65f)
					SetSprite(i, j, bg.bush0);
				else
					SetSprite(i, j, bg.bush1);
			} 
			// Assign trees and stones
			else if (rand < 0.34f)
				SetSprite(i, j, bg.tree0);
			else if (rand < 0.66f)
				SetSprite(i, j, bg.tree1);
			else
				SetSprite(i, j, bg.tree2);
		}
		else if (l.world == 1) // City
		{
			int n = bg.patternCity[MathUtils.mod (i, bg.patternWidth) + MathUtils.mod ((int)r.y - bg.patternHeight / 2, bg.patternHeight) * bg.patternWidth].r;

			// If it's away from the level borders, assign the tile from its pattern
			if ((y > levelLimits.x + 0.5f && (y > levelLimits.x + 1 || (y >= lastLimits.x + 0.5f && y >= nextLimits.x + 0.5f))) ||
				(y < levelLimits.y - 0.5f && (y < levelLimits.y - 1 || (y <= lastLimits.y - 0.5f && y <= nextLimits.y - 0.5f))))
			{
				// The row right next to a border gets bush, unless the pattern holds tiles 24 to
				// 30 there.
				if ((y == Mathf.Ceil(levelLimits.x) + 1 || y == Mathf.Floor(levelLimits.y) - 1) && (n < 24 || n > 30))
				{
					if (rand < 0.5f)
						SetSprite(i, j, bg.afterBush0);
					else
						SetSprite(i, j, bg.afterBush1);
				}
				else
					SetSprite(i, j, bg.sprites[n]);
			}
			else
			{
				// Exact border rows that the neighbouring limits do not cross get straight edges;
				// where the neighbours step, diagonals are used.
				bool isUp = y == levelLimits.x && (y >= lastLimits.x - 0.5f && y >= nextLimits.x - 0.5f);
				bool isDown = y == levelLimits.y && (y <= lastLimits.y + 0.5f && y <= nextLimits.y + 0.5f);

				// If it's in a border with isUp and isDown, assign the intersection tiles corresponding to train path
				if (isUp && isDown)
				{
					if (n == 25)
						SetSprite(i, j, bg.trainCrossing);
					else
						SetSprite(i, j, bg.cityBushMiddle);
				}
				else if (isUp)
				{
					SetSprite(i, j, bg.cityBushUp);
				}
				else if (isDown)
				{
					SetSprite(i, j, bg.cityBushDown);
				}
				// If it's not inside a level, add the color floor
				else if ((y >= levelLimits.y + 0.5f || (y == levelLimits.y && (y > lastLimits.y + 0.5f || y > nextLimits.y + 0.5f)))
					&& (y <= levelLimits.x - 0.5f || (y == levelLimits.x && (y < lastLimits.x - 0.5f || y < nextLimits.x - 0.5f))))
				{
					SetSprite(i, j, bg.floor);
				}
				// If it's just in half part of the limit, assign intersection cityBushDiagonal tiles
				else if (y >= levelLimits.x)
				{
					// A neighbour counts as higher if its floor is above this limit, or if it is
					// equal and the limit sits on a half tile.
					bool isLastLimitUp = Mathf.Floor(lastLimits.x) > levelLimits.x || (lastLimits.x == levelLimits.x &&
						levelLimits.x - Mathf.Floor(levelLimits.x) != 0);
					bool isNextLimitUp = Mathf.Floor(nextLimits.x) > levelLimits.x || (nextLimits.x == levelLimits.x &&
						levelLimits.x - Mathf.Floor(levelLimits.x) != 0);
					if (isLastLimitUp && isNextLimitUp)
						SetSprite(i, j, bg.cityBushUp);
					else if (isLastLimitUp)
						SetSprite(i, j, bg.cityBushDiagonalDownLeft);
					else if (isNextLimitUp)
						SetSprite(i, j, bg.cityBushDiagonalDownRight);
					else
						SetSprite(i, j, bg.cityBushDown);
				}
				else if (y <= levelLimits.y)
				{
					bool isLastLimitUp = Mathf.Ceil(lastLimits.y) < levelLimits.y || (lastLimits.y == levelLimits.y &&
						levelLimits.y - Mathf.Floor(levelLimits.y) != 0);
					bool isNextLimitUp = Mathf.Ceil(nextLimits.y) < levelLimits.y || (nextLimits.y == levelLimits.y &&
						levelLimits.y - Mathf.Floor(levelLimits.y) != 0);
					if (isLastLimitUp && isNextLimitUp)
						SetSprite(i, j, bg.cityBushDown);
					else if (isLastLimitUp)
						SetSprite(i, j, bg.cityBushDiagonalUpLeft);
					else if (isNextLimitUp)
						SetSprite(i, j, bg.cityBushDiagonalUpRight);
					else
						SetSprite(i, j, bg.cityBushUp);
				}
				else
				{
					SetSprite(i, j, bg.grass0);
				}
			}
		}
		else if (l.world == 2) // Cliff
		{
			// If it's upper than the level limit + 0.5f, use the stones from the cliff pattern
			if (y > levelLimits.x + 0.5f)
			{
				// The cliff pattern repeats every half patternHeight rows, using the grid row
				// index instead of height.
				SetSprite(i, j, bg.sprites [bg.patternCliff [i % bg.patternWidth + (j % (bg.patternHeight / 2)) * bg.patternWidth].r]);
			}
			// Floor color if it is not just in a border
			else if (y - 0.5f >= levelLimits.y || (y == levelLimits.y && (y - 0.5f > lastLimits.y || y - 0.5f > nextLimits.y)))
			{
				SetSprite(i, j, bg.riftFloorMiddle);
			}
			// If y position is in the limit, assign river edge tiles
			else if (y > levelLimits.y - 0.5f && y < levelLimits.y + 0.5f)
			{
				if (rand < 0.25f)
					SetSprite(i, j, bg.riftEdge0);
				else if (rand < 0.5f)
					SetSprite(i, j, bg.riftEdge1);
				else if (rand < 0.75f)
					SetSprite(i, j, bg.riftEdge2);
				else
					SetSprite(i, j, bg.riftEdge3);
			}
			else if (y > levelLimits.y - 1.5f && y < levelLimits.y - 0.5f && levelLimits.y - 0.5f <= lastLimits.y && levelLimits.y - 0.5f <= nextLimits.y)
			{
				if (rand < 0.25f)
					SetSprite(i, j, bg.afterEdge0);
				else if (rand < 0.5f)
					SetSprite(i, j, bg.afterEdge1);
				else if (rand < 0.75f)
					SetSprite(i, j, bg.afterEdge2);
				else
					SetSprite(i, j, bg.afterEdge3);
			}
			else if (y == levelLimits.y - 1.0f)
			{
				// One tile below the limit, a diagonal is chosen by whether the previous or next
				// limit is lower.
				bool isDown = lastLimits.y - 0.5f < levelLimits.y;
				bool isUp = nextLimits.y - 0.5f < levelLimits.y;

				if (isUp && isDown)
				{
					if (lastLimits.y < nextLimits.y)
						SetSprite(i, j, bg.riftEdgeDiagonalUp);
					else if (lastLimits.y > nextLimits.y)
						SetSprite(i, j, bg.riftEdgeDiagonalDown);
					else
						SetSprite(i, j, bg.riftEdge0);
				}
				else if (isDown)
				{
					SetSprite(i, j, bg.riftEdgeDiagonalUp);
				}
				else if (isUp)
				{
					SetSprite(i, j, bg.riftEdgeDiagonalDown);
				}
				else
				{
					SetSprite(i, j, bg.nullSprite);
				}
			}
			else if (y < levelLimits.y && y > levelLimits.y - 1)
			{
				bool isUp = lastLimits.y >= levelLimits.y;
				bool isDown = nextLimits.y >= levelLimits.y;

				if (isUp && isDown)
					SetSprite(i, j, bg.nullSprite);
				else if (isDown)
					SetSprite(i, j, bg.riftEdgeDiagonalUp);
				else if (isUp)
					SetSprite(i, j, bg.riftEdgeDiagonalDown);
				else
					SetSprite(i, j, bg.riftEdge0);
			}
			// Null tile
			else
			{
				SetSprite(i, j, bg.nullSprite);
			}
		}
		else // Night
		{
			int n = bg.patternNight[MathUtils.mod (i, bg.patternWidth) + MathUtils.mod ((int)r.y - bg.patternHeight / 2, bg.patternHeight) * bg.patternWidth].r;
			// If it's away from the level borders, assign the tile from its pattern
			if ((y > levelLimits.x + 0.5f && (y > levelLimits.x + 1 || (y >= lastLimits.x + 0.5f && y >= nextLimits.x + 0.5f))) ||
				(y < levelLimits.y - 0.5f && (y < levelLimits.y - 1 || (y <= lastLimits.y - 0.5f && y <= nextLimits.y - 0.5f))))
			{
				SetSprite(i, j, bg.sprites[n]);
			}
			// If it's not inside a level, add the rail floor
			else if ((y >= levelLimits.y + 0.5f || (y == levelLimits.y && (y > lastLimits.y + 0.5f || y > nextLimits.y + 0.5f)))
				&& (y <= levelLimits.x - 0.5f || (y == levelLimits.x && (y < lastLimits.x - 0.5f || y < nextLimits.x - 0.5f))))
			{
				SetSprite(i, j, bg.nightRailMiddle);
			}
			// If it's just in half part of the limit, assign intersection nightRailDiagonal tiles
			else if (y >= levelLimits.x)
			{
				bool isLastLimitUp = Mathf.Floor(lastLimits.x) > levelLimits.x || (lastLimits.x == levelLimits.x &&
					levelLimits.x - Mathf.Floor(levelLimits.x) != 0);
				bool isNextLimitUp = Mathf.Floor(nextLimits.x) > levelLimits.x || (nextLimits.x == levelLimits.x &&
					levelLimits.x - Mathf.Floor(levelLimits.x) != 0);
				if (isLastLimitUp && isNextLimitUp)
					SetSprite(i, j, bg.nightRailMiddle);
				else if (isLastLimitUp)
					SetSprite(i, j, bg.nightRailDiagonalDownLeft);
				else if (isNextLimitUp)
					SetSprite(i, j, bg.nightRailDiagonalDownRight);
				else
					SetSprite(i, j, bg.nightRailMiddle);
			}
			else if (y <= levelLimits.y)
			{
				bool isLastLimitUp = Mathf.Ceil(lastLimits.y) < levelLimits.y || (lastLimits.y == levelLimits.y &&
					levelLimits.y - Mathf.Floor(levelLimits.y) != 0);
				bool isNextLimitUp = Mathf.Ceil(nextLimits.y) < levelLimits.y || (nextLimits.y == levelLimits.y &&
					levelLimits.y - Mathf.Floor(levelLimits.y) != 0);
				if (isLastLimitUp && isNextLimitUp)
					SetSprite(i, j, bg.nightRailMiddle);
				else if (isLastLimitUp)
					SetSprite(i, j, bg.nightRailDiagonalUpLeft);
				else if (isNextLimitUp)
					SetSprite(i, j, bg.nightRailDiagonalUpRight);
				else
					SetSprite(i, j, bg.nightRailMiddle);
			}
			else
			{
				SetSprite(i, j, bg.nightRailMiddle);
			}
		}
	}

	/// <summary>
	/// Sets one sprite per parallax layer; layers with no sprite, or a null array, are hidden
	/// instead.
	/// </summary>
	private void SetSprite(int i, int j, Sprite[] s)
	{
		for (int u = 0; u < Values.parallaxLevels; u++) 
		{
			if(s != null && u < s.Length)
			{
				bg.currentBackground[i,j,u].GetComponent<Renderer>().enabled = true;
				bg.currentBackground[i,j,u].GetComponent<SpriteRenderer>().sprite = s[u];
			}
			else
			{
				bg.currentBackground[i,j,u].GetComponent<Renderer>().enabled = false;
			}
		}
	}
}
