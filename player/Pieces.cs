using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track pieces (prefabs), built from a small table. One column per unit of x, lane h at local
/// y 1.5 * h. Each piece is a name, the lane of its bottom row, then its rows from the top lane
/// down, split by '|':
/// '-' rail, 'U' optional up, 'T' optional up or down, 'u' / 'd' forced up / down (where a lane
/// ends), 'O' one-pass rail (sends every second car up: a trap), 'X' obstacle, 'W' wall that also
/// stops the train, '.' no lane. Plain rails are of type down: a car held down drops to the lane
/// below (or off the track), a car held up goes on. A car that changes lane at column c lands on
/// the rail of column c + 2 and skips c + 3, so the next junction on its lane is at c + 4 or later;
/// no junction lies in the last four columns.
/// </summary>
public static class Pieces
{
	public const int Layer = 8;
	public const float LaneHeight = 1.5f;

	static readonly string[] Table = {
		"s1 0 --------",
		"s2 0 --------|--------",
		"s3 0 --------|--------|--------",
		"s3o 0 --------|........|--------",
		"r2x 0 ----------|-U-O------",
		"r3x 0 ----------|-T-O------|----------",
		"mp2x 0 --d.....|--------",
		"mp3x 0 --d.....|--------|--u.....",
		"mp3ox 0 --d.....|...-----|--u.....",
		"p1a 0 ...----d....|--U--X------",
		"p1b 0 ....------|---u......",
		"p1c -1 ---d......|....------",
		"p1d 0 ...-------|--U-------",
		"p1e 0 .......-----|..----U-----|-U----------",
		"p1f 0 ......-----|..---u.....|-U---------",
		"p2a 0 ------d...|-U--X-----",
		"p2b 0 ----------|-U---W----",
		"p2c 0 ....------|---U------|----------",
		"p2d 0 .....-----|----u.....|----------",
		"p3a 0 ----d.....|----------|----u.....",
		"p3b 0 ----d.....|----------|---U---X--",
		"p3c 0 ------X---|--T-------|--U--W----",
		"p3d 0 ----------|----d.....|----------",
		"p3e 0 ---d........|-------d....|------------",
		"p3oa 0 ---d......|....------|---u......",
		"p3ob 0 ---d......|....------|----------",
		"p3oc 0 ----------|....------|---U------",
		"p3od 0 ------------|..-----d....|-U--X-------",
		"p3oe 0 --d.........|...---d.....|------------",
	};

	/// <summary>
	/// Builds every piece and sorts it into the level: world 0 by entry and exit shape (worlds 1-3
	/// share world 0's lists), straights, r2x / r3x, the mutaters and the world intros.
	/// </summary>
	public static void Fill (PersistentLevel level)
	{
		PersistentLevel.WorldPresets w = new PersistentLevel.WorldPresets ();
		var byPair = new List<GameObject>[4, 4];
		var byIn = new List<GameObject>[4];
		var named = new Dictionary<string, GameObject> ();
		for (int i = 0; i < 4; i++) {
			byIn[i] = new List<GameObject> ();
			for (int j = 0; j < 4; j++)
				byPair[i, j] = new List<GameObject> ();
		}
		for (int i = 0; i < Table.Length; i++) {
			string[] p = Table[i].Split (' ');
			GameObject g = Host.Prefab (p[0]);
			RailPreset r = Build (g, int.Parse (p[1]), p[2].Split ('|'));
			Decorate (g, i % 6, r.width / 2);
			named[p[0]] = g;
			if (p[0][0] == 'p' || p[0][0] == 'm') {
				byPair[Shape (r.enterings), Shape (r.exits)].Add (g);
				byIn[Shape (r.enterings)].Add (g);
			}
		}
		w.p1x = byIn[0].ToArray (); w.p2x = byIn[1].ToArray (); w.p3x = byIn[2].ToArray (); w.p3ox = byIn[3].ToArray ();
		GameObject[][] pairs = new GameObject[16][];
		for (int k = 0; k < 16; k++)
			pairs[k] = byPair[k / 4, k % 4].ToArray ();
		w.p1x1 = pairs[0]; w.p1x2 = pairs[1]; w.p1x3 = pairs[2]; w.p1x3o = pairs[3];
		w.p2x1 = pairs[4]; w.p2x2 = pairs[5]; w.p2x3 = pairs[6]; w.p2x3o = pairs[7];
		w.p3x1 = pairs[8]; w.p3x2 = pairs[9]; w.p3x3 = pairs[10]; w.p3x3o = pairs[11];
		w.p3ox1 = pairs[12]; w.p3ox2 = pairs[13]; w.p3ox3 = pairs[14]; w.p3ox3o = pairs[15];
		level.world = new[] { w, w, w, w };
		level.mutaters = new PersistentLevel.WorldPresets {
			p2x = new[] { named["mp2x"] }, p3x = new[] { named["mp3x"] }, p3ox = new[] { named["mp3ox"] } };
		level.s1 = named["s1"]; level.s2 = named["s2"]; level.s3 = named["s3"]; level.s3o = named["s3o"];
		level.r2x = new[] { named["r2x"] };
		level.r3x = new[] { named["r3x"] };
		level.w0intro = named["p1a"]; level.w1intro = named["p1e"]; level.w2intro = named["p1f"];
	}

	/// <summary>
	/// The classic generator's holder, from the same pieces.
	/// </summary>
	public static LevelGenerator.PresetsHolder Holder (PersistentLevel level)
	{
		PersistentLevel.WorldPresets w = level.world[0];
		return new LevelGenerator.PresetsHolder {
			p1x = w.p1x, p2x = w.p2x, p3x = w.p3x, p3ox = w.p3ox, r2x = level.r2x, r3x = level.r3x,
			s1 = level.s1, s2 = level.s2, s3 = level.s3, s3o = level.s3o };
	}

	/// <summary>
	/// Shape of a lane set: 0 one lane, 1 two adjacent, 2 three, 3 two with a gap.
	/// </summary>
	public static int Shape (Rail[] rails)
	{
		if (rails.Length == 3)
			return 2;
		return rails.Length == 2 ? (rails[1].height - rails[0].height == 1 ? 1 : 3) : 0;
	}

	/// <summary>
	/// Makes root a track piece from its rows (top lane first, the bottom row being lane low).
	/// </summary>
	public static RailPreset Build (GameObject root, int low, string[] rows)
	{
		RailPreset p = root.AddComponent<RailPreset> ();
		root.AddComponent<DestroyOnDistance> ().isPreset = true;
		int w = rows[0].Length, hard = 0;
		var enter = new List<Rail> ();
		var exit = new List<Rail> ();
		p.limits = new Vector2[w];
		for (int i = 0; i < w; i++) {
			Vector2 lim = new Vector2 (float.MinValue, float.MaxValue);
			for (int k = rows.Length - 1; k >= 0; k--) {
				char c = rows[k][i];
				if (c == '.')
					continue;
				int h = low + rows.Length - 1 - k;
				Rail r = AddRail (root, i, h, c);
				if (c == 'X' || c == 'W' || c == 'O')
					hard++;
				if (i == 0)
					enter.Add (r);
				if (i == w - 1)
					exit.Add (r);
				lim = new Vector2 (Mathf.Max (lim.x, h * LaneHeight), Mathf.Min (lim.y, h * LaneHeight));
			}
			p.limits[i] = lim;
		}
		p.enterings = enter.ToArray ();
		p.exits = exit.ToArray ();
		p.width = w;
		p.outHeight = exit[0].height * LaneHeight;
		p.difficulty = (RailPreset.Difficulty)Mathf.Min (hard, 2);
		return p;
	}

	/// <summary>
	/// A rail of lane h at column x under parent (a table character gives its type and what stands
	/// on it).
	/// </summary>
	public static Rail AddRail (GameObject parent, float x, int h, char c)
	{
		GameObject g = Scenes.Obj ("rail", parent, x, h * LaneHeight);
		g.layer = Layer;
		Scenes.Box (g, 0.2f, 0.2f, true);
		Rail r = g.AddComponent<Rail> ();
		r.height = h;
		r.onePass = c == 'O';
		r.type = c == 'U' || c == 'O' ? Rail.RailType.up : c == 'T' ? Rail.RailType.three :
			c == 'u' ? Rail.RailType.just_up : c == 'd' ? Rail.RailType.just_down : Rail.RailType.down;
		if ("UTudO".IndexOf (c) >= 0) {
			GameObject l = Scenes.Obj ("light", g);
			l.AddComponent<Animator> ();
			l.AddComponent<DirectionLight> ();
		}
		if (c == 'X' || c == 'W') {
			GameObject o = Scenes.Obj (c == 'X' ? "obstacle" : "wall", parent, x, h * LaneHeight);
			Scenes.Box (o, 0.6f, 0.6f, true);
			o.AddComponent<KillOnTrigger> ().passable = c == 'X';
		}
		return r;
	}

	/// <summary>
	/// One decoration of the given kind (0 none) below the middle of a piece.
	/// </summary>
	static void Decorate (GameObject piece, int kind, float x)
	{
		if (kind == 0)
			return;
		GameObject d = Scenes.Obj ("decoration", piece, x, -2);
		if (kind == 1)
			d.AddComponent<Parallaxed> ().level = 1;
		else if (kind == 2)
			d.AddComponent<ParallaxedFollower> ().level = 2;
		if (kind < 3) {
			d.AddComponent<SpriteRenderer> ();
			d.AddComponent<DestroyOnDistance> ();
			return;
		}
		d.AddComponent<ParticleSystem> ();
		Texture2D t = new Texture2D (8, 8);
		if (kind == 3)
			d.AddComponent<Smoke> ().smokeTex = t;
		else if (kind == 4)
			d.AddComponent<Sparklez> ().sprite = t;
		else {
			SpriteParticle s = d.AddComponent<SpriteParticle> ();
			s.layerName = "Sparklez";
			s.sprite = t;
		}
	}
}
