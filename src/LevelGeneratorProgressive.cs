/*
 * Builds an endless track ahead of the camera by chaining rail presets, choosing each next piece
 * only from the last piece's exit shape. Awake gathers the start piece, Logic, PersistentLevel and
 * BackgroundGenerator, and counts presets per world and entry shape. Update calls
 * GenerateNextPreset until enough track lies ahead. That method picks either a straight or random
 * piece and passes it to GeneratePreset, which positions it, checks rail counts, advances
 * lastPreset and extends the background. GenerateTransition inserts connector and straight pieces
 * while the background switches to another world.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGeneratorProgressive : MonoBehaviour
{

    PersistentLevel presets;

    Logic l;

    public float generationRadius = 25f;
    RailPreset lastPreset;
    private bool firstTime = true;

    BackgroundGenerator back;

	int [,] worldSizes;
    float maxDifficulty;
    float currentDifficulty;

	void Awake(){
		lastPreset = GameObject.FindGameObjectWithTag("Start").GetComponent<RailPreset>();
		l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
		back = gameObject.GetComponent<BackgroundGenerator>();
        presets = l.gameObject.GetComponent<PersistentLevel>();
		
        back.Init();
		
		// worldSizes[world, shape] counts presets by entry shape, used to spread uniform picks
		// across worlds.
		worldSizes = new int[presets.world.Length,4];
		for (int i=0;i<presets.world.Length;i++){
			worldSizes[i,0] = presets.world[i].p1x.Length;
			worldSizes[i,1] = presets.world[i].p2x.Length;
			worldSizes[i,2] = presets.world[i].p3x.Length;
			worldSizes[i,3] = presets.world[i].p3ox.Length;
		}
	}
	
	/// <summary>
	/// Only restores the start piece; firstTime is left as is.
	/// </summary>
	public void Reset(){
		lastPreset = GameObject.FindGameObjectWithTag("Start").GetComponent<RailPreset>();
	}

	// Update is called once per frame
	void Update () {
        back.CheckYPosition();
        maxDifficulty = l.GetSpeedFactor() * 7;

        // Keeps the last exit within generationRadius plus twice the speed factor of the camera.
        while (lastPreset.exits[0].gameObject.transform.position.x - Camera.main.transform.position.x < generationRadius + 2 * l.GetSpeedFactor())
        {
            GenerateNextPreset();
        }
    }

    public void GenerateTransition(int nextWorld){
        // Multi-rail ends get the first connector for their shape before the straight pieces of
        // the world change.
        switch (lastPreset.exits.Length){
			case 2:
				if (lastPreset.exits[1].height - lastPreset.exits[0].height == 1){
					GeneratePreset(presets.mutaters.p2x[0]);
				}else{
					GeneratePreset(presets.mutaters.p3ox[0]);
				}
				break;
			case 3:
				GeneratePreset(presets.mutaters.p3x[0]);
				break;
			default:
				break;
		}
		GeneratePreset(presets.s1);
		
        back.SetTransitionTo(nextWorld, lastPreset.transform.localPosition.y);

        for (int i=0;i<4;i++) GeneratePreset(presets.s1);
		
		back.SetTransitionTo(-1, lastPreset.transform.localPosition.y);
        // The next call begins the new world with straights and its intro.
        firstTime = true;
    }

    void GenerateNextPreset()
    {
        if (firstTime) // Firts tringle shouldn't have bridges or escaleras.
        {
			// Four straight pieces, then the intro for worlds 0 to 2 in every mode.
			for (int i=0;i<4;i++) GeneratePreset(presets.s1);
			switch(l.world){
				case 0:
					GeneratePreset(presets.w0intro);
					break;
				case 1:
					GeneratePreset(presets.w1intro);
					break;
				case 2:
					GeneratePreset(presets.w2intro);
					break;
				default:
					break;
			}
            firstTime = false;
        }
		else{
			int mode = l.GetMode();
			// Straight chance is 0.5, 0.25 or 0.125 by mode, times 1.5 minus the capped time
			// factor. Mode 1 with time factor 0.5 gives 0.25.
			float probOnSight = (mode == 0 ? 0.5f : 
				mode == 1 ? 0.25f : 0.125f) * (1.5f - Mathf.Min(1.5f,l.GetTimeFactor()));
			switch (lastPreset.exits.Length){
				case 1:
					float chance = Random.Range(0f, 1f);
					if (chance < probOnSight){
						GeneratePreset(presets.s1);
                    }else{
						GeneratePreset(GetRandomPreset(0));
					}
					break;
				case 2:
					// Two exits one height step apart form the stepped pair; any other gap uses
					// the s3o and p3ox shape.
					if (lastPreset.exits[1].height - lastPreset.exits[0].height == 1){
						chance = Random.Range(0f, 1f);
						if (chance < probOnSight){
							// Rescales the hit to [0,1), so half of straight picks become a random
							// r2x piece and half s2. For example, chance 0.1 with probOnSight 0.25
							// gives 0.4, choosing r2x.
							chance/=probOnSight;
							if (chance < 0.5f){
								GeneratePreset(presets.r2x[Random.Range(0,presets.r2x.Length)]);
							}else{
								GeneratePreset(presets.s2);
							}
						}else{
							GeneratePreset(GetRandomPreset(1));
						}
					}
					else{
						chance = Random.Range(0f, 1f);
						if (chance < probOnSight){
							GeneratePreset(presets.s3o);
						}else{
							GeneratePreset(GetRandomPreset(3));
						}
					}
					break;
				case 3:
					chance = Random.Range(0f, 1f);
					if (chance < probOnSight){
						// Same half-and-half split between r3x pieces and s3.
						chance/=probOnSight;
						if (chance < 0.5f){
							GeneratePreset(presets.r3x[Random.Range(0,presets.r3x.Length)]);
						}else{
							GeneratePreset(presets.s3);
						}
					}else{
						GeneratePreset(GetRandomPreset(2));
					}
					break;
			}
		}
        currentDifficulty = currentDifficulty * 0.7f + (int) lastPreset.difficulty * 0.3f;
    }
	
	private GameObject GetRandomPreset(int ins){
		int total = 0;
		int random = 0;
		// Only worlds 0 to 2 are drawn from, however far the player has gone.
		int maxWorld = Mathf.Min(2, l.world);
		switch (ins){
			case 0:
				for (int i=0;i<=maxWorld;i++){
					total += worldSizes[i,0];
				}
				random = Random.Range(0,total);
				// Uniform pick across the pooled worlds. With counts 3, 2 and 4 and index 6: 6-3=3
				// is not below 2, so world 2 gets item 3-2=1.
				if (random < worldSizes[0,0]){
					return presets.world[0].p1x[random];
				}else if ((random -= worldSizes[0,0]) < worldSizes[1,0]){
					return presets.world[1].p1x[random];
				}
				return presets.world[2].p1x[random-worldSizes[1,0]];
			case 1:
				for (int i=0;i<=maxWorld;i++){
					total += worldSizes[i,1];
				}
				random = Random.Range(0,total);
				if (random < worldSizes[0,1]){
					return presets.world[0].p2x[random];
				}else if ((random -= worldSizes[0,1]) < worldSizes[1,1]){
					return presets.world[1].p2x[random];
				}
				return presets.world[2].p2x[random-worldSizes[1,1]];
			case 2:
				for (int i=0;i<=maxWorld;i++){
					total += worldSizes[i,2];
				}
				random = Random.Range(0,total);
				if (random < worldSizes[0,2]){
					return presets.world[0].p3x[random];
				}else if ((random -= worldSizes[0,2]) < worldSizes[1,2]){
					return presets.world[1].p3x[random];
				}
				return presets.world[2].p3x[random-worldSizes[1,2]];
			case 3:
				for (int i=0;i<=maxWorld;i++){
					total += worldSizes[i,3];
				}
				random = Random.Range(0,total);
				if (random < worldSizes[0,3]){
					return presets.world[0].p3ox[random];
				}else if ((random -= worldSizes[0,3]) < worldSizes[1,3]){
					return presets.world[1].p3ox[random];
				}
				return presets.world[2].p3ox[random-worldSizes[1,3]];
			default:
				return null;
		}
	}


    void GeneratePreset(GameObject preset)
    {
        if (preset != null)
        {
            GameObject newPreset = Instantiate(preset, transform.position, transform.rotation);
            RailPreset newPrefab = newPreset.GetComponent<RailPreset>();

            newPreset.transform.parent = transform;
            newPreset.transform.localPosition = lastPreset.gameObject.transform.localPosition + new Vector3(lastPreset.width, lastPreset.outHeight, 0);

            // A piece whose entry count does not match the last exit count is destroyed and the
            // chain does not move.
            if (lastPreset.exits.Length != newPrefab.enterings.Length)
            {
                Destroy(newPreset);
                return;
            }

            lastPreset = newPrefab;

            back.Generate(newPrefab.limits, newPreset.transform.localPosition.y);
            back.CheckYPosition();
        }
    }
}
