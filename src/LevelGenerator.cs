/*
 * Builds the track ahead of the camera by chaining rail presets end to end, and keeps the
 * background in step with them. Awake finds the starting RailPreset, Logic and BackgroundGenerator
 * by tag and initialises the background. Each Update first updates the background's vertical
 * scroll, then adds presets until the last exit is within generationRadius of the camera. Each
 * preset is chosen from the previous one's exit count and a difficulty value, and its limits go to
 * the background generator.
 */
using UnityEngine;
using System;

public class LevelGenerator : MonoBehaviour {

	public float generationRadius = 25f;

	public PresetsHolder presets;

	[Serializable]
	public class PresetsHolder
	{
		public GameObject[] p1x;
		public GameObject[] p2x;
		public GameObject[] p3x;
		public GameObject[] p3ox;
		public GameObject[] r2x;
		public GameObject[] r3x;
		public GameObject s1;
		public GameObject s2;
		public GameObject s3;
		public GameObject s3o;
	}
		
	private Logic l;
	private bool firstTime = true;
	RailPreset lastPreset;
	BackgroundGenerator back;

	// Use this for initialization
	void Awake () 
	{
		lastPreset = GameObject.FindGameObjectWithTag ("Start").GetComponent<RailPreset> ();
		l = GameObject.FindGameObjectWithTag ("Logic").GetComponent<Logic> ();
		back = GameObject.FindGameObjectWithTag ("Background").GetComponent<BackgroundGenerator> ();
		back.Init ();
	}

	// Update is called once per frame
	void Update () 
	{
		back.CheckYPosition ();
	
		// A preset whose entry count does not match is destroyed without advancing lastPreset, so
		// this loop simply draws again.
		while (lastPreset.exits[0].gameObject.transform.position.x - Camera.main.transform.position.x < generationRadius) {
			GenerateNextPreset ();
		}
	}

	void GenerateNextPreset()
	{
		float rand;
		if (firstTime) 
		{
			firstTime = false;
			for (int i = 0; i < 4; i++) 
			{
				GeneratePreset (presets.s1);
			}
		}
		else 
		{
			//a value from 0->1 modeling Y
			float diff = 0.5f * (1.5f - Mathf.Min(1.5f, l.GetTimeFactor()));


			// diff falls from 0.75 at a time factor of 0 to 0 at 1.5 or more. For example, a
			// factor of 0.5 gives 0.5*(1.5-0.5)=0.5, so half the draws pick the s or r presets.
			switch(lastPreset.exits.Length)
			{
				case 1:
					rand = UnityEngine.Random.Range(0.0f, 1.0f);
					if(rand < diff)//0.0-->0.5
					{
						GeneratePreset (presets.s1);
					}
					else //0.5-->1.0
					{
						GeneratePreset (presets.p1x [UnityEngine.Random.Range (0, presets.p1x.Length)]);
					}
				break;

				case 2:
					// Two exits exactly one height apart use the 2x sets. Any other spacing uses
					// the 3o sets.
					if(lastPreset.exits[1].height - lastPreset.exits[0].height == 1)
					{
						rand = UnityEngine.Random.Range(0.0f, 1.0f);
						if(rand < diff)//0.0-->0.5
						{
							// Dividing by diff rescales rand to 0..1, so the r/s split stays even
							// for any diff. With diff 0.4 and rand 0.1, the result is 0.25, which
							// picks r2x.
							rand /= diff;
							if(rand < 0.5f)//0.0-->0.5
							{
								GeneratePreset(presets.r2x[UnityEngine.Random.Range(0, presets.r2x.Length)]);
							}
							else//0.5-->1.0
							{
								GeneratePreset(presets.s2);
							}
						}
						else//0.5-->1.0
						{
							GeneratePreset (presets.p2x[UnityEngine.Random.Range(0, presets.p2x.Length)]);
						}
					}
					else
					{
						rand = UnityEngine.Random.Range (0.0f, 1.0f);
						if(rand < diff)//0.0-->0.5
						{
							GeneratePreset(presets.s3o);
						}
						else//0.5-->1.0
						{
							GeneratePreset (presets.p3ox[UnityEngine.Random.Range(0, presets.p3ox.Length)]);
						}
					}

				break;

				case 3:
					rand = UnityEngine.Random.Range (0.0f, 1.0f);
					if(rand < diff)//0.0-->0.5
					{
						rand /= diff;
						if(rand < 0.5f)
						{
							GeneratePreset(presets.r3x[UnityEngine.Random.Range(0, presets.r3x.Length)]);
						}
						else
						{
							GeneratePreset(presets.s3);
						}
					}
					else
					{
						GeneratePreset (presets.p3x[UnityEngine.Random.Range(0, presets.p3x.Length)]);
					}
				break;
			}
		}
	}

	void GeneratePreset(GameObject preset)
	{
		GameObject nextGO = Instantiate (preset, transform.position, transform.rotation);
		RailPreset nextP = nextGO.GetComponent<RailPreset>();

		nextGO.transform.parent = this.transform;
		// The new preset starts at the previous preset's local position plus its width and
		// outHeight, so the rails join.
		nextGO.transform.localPosition = lastPreset.gameObject.transform.localPosition + new Vector3 (lastPreset.width, 
			lastPreset.outHeight, 0);

		if (lastPreset.exits.Length != nextP.enterings.Length) {
			Destroy (nextGO);
			return;
		}
			
		lastPreset = nextP;

		//create and Update background
		back.Generate(nextP.limits, nextGO.transform.localPosition.y);
	}


}
