/*
 * Builds an endless track to the right of the camera by appending rail presets, choosing each next
 * piece from a normalized probability table indexed by the last piece's entry and exit rail
 * shapes. Awake must run first: it normalizes the table, finds the start piece, the Logic and
 * PersistentLevel components and the BackgroundGenerator, and counts each world's preset arrays.
 * Update keeps calling GenerateNextBiasedPreset, which picks a straight or biased piece and hands
 * it to GeneratePreset. GeneratePreset places the piece, advances lastPreset and tells the
 * background. GenerateTransition inserts connector and straight pieces while the background
 * switches worlds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGeneratorMatrix : MonoBehaviour
{

    PersistentLevel presets;

    Logic l;

    public float generationRadius = 25f;
    RailPreset lastPreset;
    private bool firstTime = true;

    bool restarted;

    BackgroundGenerator back;
	
	int [,,] worldSizes;
    float maxDifficulty;
    float currentDifficulty;
	
	/// <summary>
	/// Weights indexed [entry shape, exit shape, next exit shape], using the shape codes from
	/// LastPresetExits; each innermost row becomes a distribution in Awake.
	/// </summary>
	private float [,,] probabilityMatrix = new float[,,] {
		{{0.25f, 1.00f, 1.00f, 1.00f},
		{0.50f, 0.75f, 1.00f, 1.00f},
		{0.50f, 1.00f, 0.75f, 1.00f},
		{0.50f, 1.00f, 1.00f, 0.75f}},

		{{0.75f, 0.50f, 1.00f, 0.75f},
		{1.00f, 0.25f, 1.00f, 1.00f},
		{1.00f, 0.50f, 0.75f, 1.00f},
		{1.00f, 0.50f, 1.00f, 0.75f}},

		{{0.75f, 1.00f, 0.50f, 0.75f},
		{1.00f, 0.75f, 0.50f, 0.75f},
		{1.00f, 1.00f, 0.25f, 0.50f},
		{1.00f, 1.00f, 0.50f, 0.75f}},

		{{0.75f, 1.00f, 0.75f, 0.50f},
		{1.00f, 0.75f, 0.75f, 0.50f},
		{1.00f, 1.00f, 0.50f, 0.50f},
		{1.00f, 1.00f, 0.75f, 0.25f}}
	};

	/// <summary>
	/// Normalization must run before any sampling. For example, row {0.25, 1, 1, 1} sums to 3.25
	/// and becomes about {0.077, 0.308, 0.308, 0.308}.
	/// </summary>
	void Awake(){
		for (int i=0;i<4;i++){
			for (int j=0;j<4;j++){
				float sum = 0;
				for (int k=0;k<4;k++){
					sum += probabilityMatrix[i,j,k];
				}
				for (int k=0;k<4;k++){
					probabilityMatrix[i,j,k] /= sum;
				}
			}
		}
		lastPreset = GameObject.FindGameObjectWithTag("Start").GetComponent<RailPreset>();
		l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
		back = gameObject.GetComponent<BackgroundGenerator>();
        presets = l.gameObject.GetComponent<PersistentLevel>();
		
        back.Init();
		
		// Entries follow the same [world, entry shape, exit shape] order that GetWorldPreset
		// switches on, so counts and arrays match.
		worldSizes = new int[presets.world.Length, 4, 4];
		
		for (int i=0;i<presets.world.Length;i++){
			worldSizes[i, 0, 0] = presets.world[i].p1x1.Length;
			worldSizes[i, 0, 1] = presets.world[i].p1x2.Length;
			worldSizes[i, 0, 2] = presets.world[i].p1x3.Length;
			worldSizes[i, 0, 3] = presets.world[i].p1x3o.Length;
			worldSizes[i, 1, 0] = presets.world[i].p2x1.Length;
			worldSizes[i, 1, 1] = presets.world[i].p2x2.Length;
			worldSizes[i, 1, 2] = presets.world[i].p2x3.Length;
			worldSizes[i, 1, 3] = presets.world[i].p2x3o.Length;
			worldSizes[i, 2, 0] = presets.world[i].p3x1.Length;
			worldSizes[i, 2, 1] = presets.world[i].p3x2.Length;
			worldSizes[i, 2, 2] = presets.world[i].p3x3.Length;
			worldSizes[i, 2, 3] = presets.world[i].p3x3o.Length;
			worldSizes[i, 3, 0] = presets.world[i].p3ox1.Length;
			worldSizes[i, 3, 1] = presets.world[i].p3ox2.Length;
			worldSizes[i, 3, 2] = presets.world[i].p3ox3.Length;
			worldSizes[i, 3, 3] = presets.world[i].p3ox3o.Length;
		}
		
        restarted = true;
    }
	
	/// <summary>
	/// Only rewinds the chain to the start piece; restarted and firstTime keep their values.
	/// </summary>
	public void Reset(){
		lastPreset = GameObject.FindGameObjectWithTag("Start").GetComponent<RailPreset>();
	}
	
	// Update is called once per frame
	void Update () {
        back.CheckYPosition();
        maxDifficulty = l.GetSpeedFactor() * 7;

        // Fills ahead until the last piece's first exit is at least generationRadius plus twice
        // the speed factor past the camera, e.g. 27 units ahead at radius 25 and speed factor 1.
        while (lastPreset.exits[0].gameObject.transform.position.x - Camera.main.transform.position.x < generationRadius + 2 * l.GetSpeedFactor())
        {
            GenerateNextBiasedPreset();
        }
    }
	
	/// <summary>
	/// Multi-rail exits first get the first connector for their shape, so the following s1 pieces
	/// can attach; a single exit needs none.
	/// </summary>
	public void GenerateTransition(int nextWorld){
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
		// Makes the next generated piece the new world's intro sequence.
		firstTime = true;
    }

    void GenerateNextBiasedPreset()
    {
		// Set only by Awake, so three extra s1 pieces lead the track after a scene load.
		if (restarted){
			for (int i=0;i<3;i++) GeneratePreset(presets.s1);
			restarted = false;
		}
		
        if (firstTime) // Firts tringle shouldn't have bridges or escaleras.
        {
			switch(l.world){
				case 0:
					GeneratePreset(presets.s1);
					// Intro pieces are added only in mode 0.
					if (l.GetMode() == 0) GeneratePreset(presets.w0intro);
					break;
				case 1:
					GeneratePreset(presets.s1);
					if (l.GetMode() == 0) GeneratePreset(presets.w1intro);
					break;
				case 2:
					GeneratePreset(presets.s1);
					if (l.GetMode() == 0) GeneratePreset(presets.w2intro);
					break;
				default:
					GeneratePreset(presets.s1);
					break;
			}
            firstTime = false;
        }
		else{
			int mode = l.GetMode();
			// Straight-piece chance is 0.4, 0.25 or 0.1 by mode, scaled by 1.2 minus the time
			// factor (capped at 1.2). Mode 0 with time factor 0.2 gives 0.4; from 1.2 onward it is
			// zero.
			float probOnSight = (mode == 0 ? 0.4f : 
				mode == 1 ? 0.25f : 0.1f) * (1.2f - Mathf.Min(1.2f,l.GetTimeFactor()));
			
			float chance = Random.Range(0f, 1f);
            if (chance < probOnSight)
            {
				// The straight piece keeps the current exit shape.
				GenerateStraightPreset(LastPresetExits());
            }
            else
            {
				GeneratePreset(GetBiasedPreset(LastPresetEnterings(), LastPresetExits()));
			}
		}
        // Exponential moving average: from 0, a piece with difficulty 2 gives 0.6.
        currentDifficulty = currentDifficulty * 0.7f + (int)lastPreset.difficulty * 0.3f;
    }
	
	/// <summary>
	/// Same shape coding as LastPresetExits, but applied to the entering side.
	/// </summary>
	private int LastPresetEnterings(){
		switch (lastPreset.enterings.Length){
			case 1:
				return 0;
			case 2:
				if (lastPreset.enterings[1].height - lastPreset.enterings[0].height == 1){
					return 1;
				}else{
					return 3;
				}
			case 3:
				return 2;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Shape code: one exit gives 0, three give 2; two exits give 1 when the second is one step
	/// above the first, else 3. Any other count gives 0.
	/// </summary>
	private int LastPresetExits(){
		switch (lastPreset.exits.Length){
			case 1:
				return 0;
			case 2:
				if (lastPreset.exits[1].height - lastPreset.exits[0].height == 1){
					return 1;
				}else{
					return 3;
				}
			case 3:
				return 2;
			default:
				return 0;
		}
	}
	
	private void GenerateStraightPreset(int height){
		switch (height){
			case 0:
				GeneratePreset(presets.s1);
				break;
			case 1:
				GeneratePreset(presets.s2);
				break;
			case 2:
				GeneratePreset(presets.s3);
				break;
			case 3:
				GeneratePreset(presets.s3o);
				break;
			default:
				break;
		}
		
	}
	
	private GameObject GetBiasedPreset(int ent, int ext){
		// Pool of worlds: min(2, current world) plus three per mode step, capped at the last
		// world. In world 1, mode 1, this is up to world 4.
		int maxWorld = Mathf.Min(presets.world.Length-1, Mathf.Min(2, l.world) + l.GetMode()*3);
		float chance = Random.Range(0f, 1f);
		int target = 0;
		// Roulette walk over the normalized row picks the next exit shape.
		while (chance>probabilityMatrix[ent, ext, target]){
			chance -= probabilityMatrix[ent, ext, target];
			target += 1;
		}
		int total = 0;
		for (int i=0;i<=maxWorld;i++){
			// The candidate preset must enter with ext, the last piece's exit shape, and exit with
			// target.
			total += worldSizes[i, ext, target];
		}
		int specific = Random.Range(0,total);
		int wld = 0;
		
		// Maps the uniform index to a world by subtracting each world's count. With counts 3 and
		// 5, index 4 selects world 1, item 1.
		while (specific >= worldSizes[wld, ext, target]){
			specific -= worldSizes[wld, ext, target];
			wld += 1;
		}
		
		return GetWorldPreset(wld, ext, target, specific);
	}
	
	private GameObject GetWorldPreset(int world, int enter, int exits, int which){
		PersistentLevel.WorldPresets wld = presets.world[world];
		
		switch (enter){
			case 0:
				switch (exits){
					case 0:
						return wld.p1x1[which];
					case 1:
						return wld.p1x2[which];
					case 2:
						return wld.p1x3[which];
					case 3:
						return wld.p1x3o[which];
					default:
						return null;
				}
			case 1:
				switch (exits){
					case 0:
						return wld.p2x1[which];
					case 1:
						return wld.p2x2[which];
					case 2:
						return wld.p2x3[which];
					case 3:
						return wld.p2x3o[which];
					default:
						return null;
				}
			case 2:
				switch (exits){
					case 0:
						return wld.p3x1[which];
					case 1:
						return wld.p3x2[which];
					case 2:
						return wld.p3x3[which];
					case 3:
						return wld.p3x3o[which];
					default:
						return null;
				}
			case 3:
				switch (exits){
					case 0:
						return wld.p3ox1[which];
					case 1:
						return wld.p3ox2[which];
					case 2:
						return wld.p3ox3[which];
					case 3:
						return wld.p3ox3o[which];
					default:
						return null;
				}
			default:
				return null;
		}
	}
	
	
    /// <summary>
    /// A null preset is ignored. Each new piece is placed at the previous piece's local position
    /// offset by its width and outHeight.
    /// </summary>
    void GeneratePreset(GameObject preset)
    {
        if (preset != null)
        {
            GameObject newPreset = Instantiate(preset, transform.position, transform.rotation);
            RailPreset newPrefab = newPreset.GetComponent<RailPreset>();

            newPreset.transform.parent = transform;
            newPreset.transform.localPosition = lastPreset.gameObject.transform.localPosition + new Vector3(lastPreset.width, lastPreset.outHeight, 0);

            // Rejects pieces whose entry count differs from the last exit count. The chain then
            // stays on the old lastPreset, and the caller's loop retries.
            if (lastPreset.exits.Length != newPrefab.enterings.Length)
            {
                Destroy(newPreset);
                return;
            }

            lastPreset = newPrefab;

            // The background extends only for accepted pieces, using the piece's limits and
            // height.
            back.Generate(newPrefab.limits, newPreset.transform.localPosition.y);
            back.CheckYPosition();
        }
    }
}
