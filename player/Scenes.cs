/*
 * Builds as plain code every object, component and cross-reference that the game's scripts expect
 * to find. Register must run first: it makes the Explosion and Logic prefabs that every scene
 * reads. Each scene method then creates its objects and wires them to one another through public
 * fields. Begin puts a OneTimeInstantiate of the Logic prefab at the head of every scene, and
 * Train builds the hinge-linked train that Credits and Game share. Status and Show read the live
 * objects back as text for the command loop, with Value formatting each field and recursing into
 * collections.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The five scenes in build order and the prefabs they use, laid out as the Unity editor would.
/// Register builds the prefabs and adds the scenes; Host.Load(i) then builds scene i.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Level generator of the game scenes built from now on: matrix, progressive or classic.
	/// </summary>
	public static string Generator = "matrix";
	/// <summary>
	/// Both are set once by Register. Begin and Train read them, so building a scene before
	/// Register would leave them null.
	/// </summary>
	public static GameObject LogicPrefab, Explosion;
	/// <summary>
	/// Index i is the build index given by Register, so "load 3" builds the game scene.
	/// </summary>
	public static readonly string[] Names = { "splash", "credits", "menu", "game", "intro" };
	/// <summary>
	/// Background columns; the Start piece ends at this x so the tiles line up with the track.
	/// </summary>
	public const int SizeX = 56;

	public static void Register ()
	{
		Explosion = Host.Prefab ("Explosion");
		Explosion.AddComponent<ParticleSystem> ();
		// The explosion's particles are drawn by SpriteParticle on the Explosion layer, using an 8
		// by 8 texture.
		SpriteParticle sp = Explosion.AddComponent<SpriteParticle> ();
		sp.layerName = "Explosion";
		sp.sprite = new Texture2D (8, 8);
		Explosion.AddComponent<DestroyOnDistance> ();
		LogicPrefab = MakeLogic ();
		// This array must stay in the same order as Names, because the order of AddScene calls
		// sets each build index.
		System.Action[] build = { Splash, Credits, Menu, Game, Intro };
		for (int i = 0; i < build.Length; i++)
			Host.AddScene (Names[i], build[i]);
	}

	/// <summary>
	/// A new object at local (x, y) under parent (null: a root object of the scene).
	/// </summary>
	public static GameObject Obj (string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject g = new GameObject (name);
		if (parent != null)
			g.transform.SetParent (parent.transform, false);
		// SetParent is called with worldPositionStays false and the position is set after it, so
		// (x, y) is local to the parent. Without a parent, (x, y) is the world position.
		g.transform.localPosition = new Vector3 (x, y, 0);
		return g;
	}

	public static Collider2D Box (GameObject g, float w, float h, bool trigger)
	{
		// The collider is returned so callers can chain on it, as the Brake, Finish and drag areas
		// do.
		Collider2D c = g.AddComponent<Collider2D> ();
		c.size = new Vector2 (w, h);
		c.isTrigger = trigger;
		return c;
	}

	static AudioClip Clip (string name, float length = 2)
	{
		// The length is in seconds and defaults to 2.
		return new AudioClip (name, length);
	}

	static Sprite[] Sprites (int n)
	{
		Sprite[] s = new Sprite[n];
		for (int i = 0; i < n; i++)
			s[i] = Sprite.Create ();
		return s;
	}

	/// <summary>
	/// The persistent Logic object with its settings, the tile art and the track pieces.
	/// </summary>
	static GameObject MakeLogic ()
	{
		GameObject g = Host.Prefab ("Logic");
		g.tag = "Logic";
		Logic l = g.AddComponent<Logic> ();
		// SocialPlatforms is given this same Logic component.
		g.AddComponent<SocialPlatforms> ().l = l;
		(l.explosionAudio = g.AddComponent<AudioSource> ()).clip = Clip ("explosion");
		(l.changeRailAudio = g.AddComponent<AudioSource> ()).clip = Clip ("rail");
		// The classic generator in Game reads this PersistentLevel back through Pieces.Holder.
		Pieces.Fill (g.AddComponent<PersistentLevel> ());
		PersistentBackground bg = g.AddComponent<PersistentBackground> ();
		bg.sizeX = SizeX;
		bg.sizeY = 16;
		// All three patterns and all three transitions share one 64 by 32 texture.
		bg.cityPattern = bg.nightPattern = bg.cliffPattern = new Texture2D (64, 32);
		bg.forestCityTransition = bg.cityCliffTransition = bg.cliffNightTransition = bg.cityPattern;
		bg.sprites = new Sprite[32][];
		// There are 32 sprite sets, each with one sprite per parallax level.
		for (int i = 0; i < 32; i++)
			bg.sprites[i] = Sprites (Values.parallaxLevels);
		// Every public Sprite[] field gets its own sprites, so a field of that type added to
		// PersistentBackground is filled without a change here. The Sprite[][] field sprites does
		// not match the type test and keeps the sets built above.
		foreach (FieldInfo f in typeof (PersistentBackground).GetFields ())
			if (f.FieldType == typeof (Sprite[]))
				f.SetValue (bg, Sprites (Values.parallaxLevels));
		g.AddComponent<DontDestroy> ();
		return g;
	}

	/// <summary>
	/// What every scene starts with: the Logic maker, then the main camera.
	/// </summary>
	static GameObject Begin (float x = 0)
	{
		// Scene objects wake in creation order, so this Instantiator wakes before the camera and
		// the rest of the scene.
		Obj ("Instantiator").AddComponent<OneTimeInstantiate> ().toInstantiate = new[] { LogicPrefab };
		GameObject cam = Obj ("Main Camera");
		cam.tag = "MainCamera";
		// The z of -10 keeps the camera in front of everything at z 0, and x sets where it starts:
		// Game passes SizeX.
		cam.transform.position = new Vector3 (x, 0, -10);
		// 5.625 is half of 11.25, the height given to CameraFollow.camScale in Game.
		cam.AddComponent<Camera> ().orthographicSize = 5.625f;
		// Credits passes this source to CameraTrailer, and Intro plays its music through it.
		cam.AddComponent<AudioSource> ();
		return cam;
	}

	public static void Splash ()
	{
		Begin ();
		GameObject g = Obj ("Moss");
		g.AddComponent<MossOfTheTime> ().image = g.AddComponent<SpriteRenderer> ();
	}

	/// <summary>
	/// The trailer: the bad train brakes at the Control trigger and breaks up at the Finish one, then
	/// the good train comes from the lower track and climbs onto the main one at its good rail.
	/// </summary>
	public static void Credits ()
	{
		GameObject cam = Begin ();
		GameObject track = Obj ("Track");
		Rail start = null, goodStart = null, goodRail = null;
		// The main lane runs from x = -6 to 120. A second lane, lane -1, runs from x = 18 to 60
		// beneath it. The bad train starts on the rail at x = 0 and the good train on the one at x
		// = 24, and the one at x = 40 becomes the good rail.
		for (int x = -6; x <= 120; x++) {
			Rail r = Pieces.AddRail (track, x, 0, '-');
			if (x == 0)
				start = r;
			if (x >= 18 && x <= 60) {
				r = Pieces.AddRail (track, x, -1, '-');
				if (x == 24)
					goodStart = r;
				if (x == 40)
					goodRail = r;
			}
		}
		// Both are trigger boxes 1 wide and 3 high, at x = 20 and x = 32.
		Box (Obj ("Brake", null, 20), 1, 3, true).gameObject.tag = "Control";
		Box (Obj ("Finish", null, 32), 1, 3, true).gameObject.tag = "Finish";
		Movement[] bad, good;
		TrainMaxSpeed badTrain = Train ("BadTrain", 0, 0, start, false, out bad);
		TrainMaxSpeed goodTrain = Train ("GoodTrain", 24, -Pieces.LaneHeight, goodStart, false, out good);
		// Once untagged, the good train is not found by FindGameObjectWithTag("Train"), so Status
		// reports the bad train.
		goodTrain.gameObject.tag = "Untagged";
		GoodTrain gt = goodTrain.gameObject.AddComponent<GoodTrain> ();
		gt.goodRail = goodRail;
		TrainCrash crash = badTrain.gameObject.AddComponent<TrainCrash> ();
		crash.boogies = badTrain.GetComponentsInChildren<Animator> ();
		crash.movements = bad;
		crash.trainMaxSpeed = badTrain;
		crash.noiseClip = Clip ("brakes");
		crash.goodTrain = gt;
		crash.goodMovements = good;
		// The cars are root objects, not children of the train, so deactivating the train alone
		// would leave them active; each is turned off here.
		foreach (Movement m in good)
			m.gameObject.SetActive (false);
		goodTrain.gameObject.SetActive (false);
		// The backdrop is a child of the camera, so it moves with it.
		GameObject back = Obj ("Backdrop", cam);
		CameraTrailer ct = cam.AddComponent<CameraTrailer> ();
		ct.trains = new[] { badTrain.transform, goodTrain.transform };
		ct.backgroundSprite = back.AddComponent<SpriteRenderer> ();
		ct.train = badTrain;
		ct.source = cam.GetComponent<AudioSource> ();
		ct.beatenClip = Clip ("beaten", 30);
		GameObject link = Obj ("StudioLink", null, 4, -4);
		Box (link, 4, 1, false);
		link.AddComponent<URLClicker> ().URL = "https://example.com/credits";
	}

	/// <summary>
	/// A train (tag Train) at (x, y) and its two cars (tag Player) at x + 1 and x - 1, jointed to it and
	/// sliding on the lane of rail; in the game its bogies get BoggieRendering.
	/// </summary>
	static TrainMaxSpeed Train (string name, float x, float y, Rail rail, bool game, out Movement[] cars)
	{
		// The train body and its two cars are separate root objects, held together only by the
		// hinges added below.
		GameObject t = Obj (name, null, x, y);
		t.tag = "Train";
		t.AddComponent<Rigidbody2D> ();
		Box (t, 0.8f, 0.6f, false);
		t.AddComponent<AudioSource> ();
		TrainMaxSpeed s = t.AddComponent<TrainMaxSpeed> ();
		s.trains = new[] { Obj ("cart", t), Obj ("steam", t), Obj ("high_speed", t) };
		s.explosion = Explosion;
		s.trainSounds = new[] { Clip ("wagons"), Clip ("steam"), Clip ("engine") };
		cars = new Movement[2];
		for (int i = 0; i < 2; i++) {
			// dx is +1 for the front car and -1 for the back one. It sets the car's x, the hinge
			// anchor and the bogie x: a train at x = 24 has its front car at 25 and its back car
			// at 23.
			float dx = i == 0 ? 1 : -1;
			GameObject c = Obj (name + (i == 0 ? "Front" : "Back"), null, x + dx, y);
			c.tag = "Player";
			c.layer = Pieces.Layer;
			Rigidbody2D rb = c.AddComponent<Rigidbody2D> ();
			Box (c, 1, 0.6f, false);
			Movement m = cars[i] = c.AddComponent<Movement> ();
			m.front = i == 0;
			m.currentRail = rail;
			m.explosion = Explosion;
			m.slider = c.AddComponent<SliderJoint2D> ();
			m.slider.anchor = rail.transform.position;
			// The limits are a struct, so they are read, changed and written back; changing the
			// copy alone would leave the joint as it was.
			JointTranslationLimits2D lim = m.slider.limits;
			lim.min = -7.5f;
			lim.max = 7.5f;
			m.slider.limits = lim;
			c.AddComponent<TrailRenderer> ();
			c.AddComponent<ParticleSystem> ();
			c.AddComponent<AudioSource> ().clip = Clip ("switch", 0.5f);
			c.AddComponent<Animator> ();
			GameObject rider = Obj ("Rider", c);
			rider.AddComponent<Rigidbody2D> ();
			rider.AddComponent<DebugDie> ();
			rider.SetActive (false);
			// Each car adds its own HingeJoint2D to the train body, so the body carries two
			// hinges, one anchored at each end.
			HingeJoint2D j = t.AddComponent<HingeJoint2D> ();
			j.anchor = new Vector2 (dx, 0);
			j.connectedBody = rb;
			GameObject b = Obj (i == 0 ? "FrontBoggie" : "BackBoggie", t, dx);
			b.AddComponent<Animator> ();
			// Only Game passes true. The Credits bogies get just their Animator.
			if (game) {
				BoggieRendering br = b.AddComponent<BoggieRendering> ();
				br.front = i == 0;
				br.otherAnimator = c.GetComponent<Animator> ();
			}
		}
		return s;
	}

	/// <summary>
	/// A clickable button: sprite, collider, animator and its ButtonAnimator.
	/// </summary>
	static GameObject Button (string name, float x, float y)
	{
		GameObject g = Obj (name, null, x, y);
		g.AddComponent<SpriteRenderer> ();
		Box (g, 1, 1, false);
		g.AddComponent<Animator> ();
		g.AddComponent<ButtonAnimator> ();
		return g;
	}

	public static void Menu ()
	{
		GameObject cam = Begin ();
		GameObject rails = Obj ("Rails", null, 10, -2);
		MenuRails mr = rails.AddComponent<MenuRails> ();
		// These are the same three train models, in the same order, as TrainMaxSpeed.trains.
		mr.trains = new[] { Obj ("cart", rails), Obj ("steam", rails), Obj ("high_speed", rails) };
		GameObject worlds = Obj ("Worlds");
		MenuBackground mb = worlds.AddComponent<MenuBackground> ();
		mb.worlds = new[] { Obj ("Forest", worlds), Obj ("City", worlds), Obj ("Cliff", worlds), Obj ("Night", worlds) };
		MoveToPoint[] chars = new MoveToPoint[2];
		for (int i = 0; i < 2; i++) {
			GameObject p = Obj ("Character" + i, null, 3 + i, -3);
			p.tag = "Player";
			chars[i] = p.AddComponent<MoveToPoint> ();
			// Each character gets three points: idle at its own start, working 15 units to the
			// right, and boarding by the rails at (9 + i, -2).
			chars[i].points = new[] { Obj ("Idle" + i, null, 3 + i, -3).transform,
				Obj ("Working" + i, null, 18 + i, -3).transform, Obj ("Boarding" + i, null, 9 + i, -2).transform };
		}
		cam.AddComponent<CameraMenu> ().others = chars;
		ClickToStart cs = Button ("StartButton", 10, 1).AddComponent<ClickToStart> ();
		cs.worlds = mb;
		cs.trains = mr;
		for (int i = 0; i < 2; i++) {
			// i = 0 makes the up buttons and i = 1 the down ones: trains at (13, -1) and (13, -3),
			// worlds at (7, 3) and (7, 1). Only the second button of each pair has down set.
			ClickChangeTrain t = Button (i == 0 ? "TrainUp" : "TrainDown", 13, i == 0 ? -1 : -3).AddComponent<ClickChangeTrain> ();
			t.menu = mr;
			t.down = i == 1;
			ClickChangeWorld w = Button (i == 0 ? "WorldUp" : "WorldDown", 7, i == 0 ? 3 : 1).AddComponent<ClickChangeWorld> ();
			w.menu = mb;
			w.down = i == 1;
		}
		// These are non-trigger boxes over the rails (4 by 2) and over the worlds (6 by 3), which
		// the drag scripts use.
		Box (Obj ("TrainDrag", null, 10, -2), 4, 2, false).gameObject.AddComponent<DragToChangeTrain> ().menu = mr;
		Box (Obj ("WorldDrag", null, 10, 3), 6, 3, false).gameObject.AddComponent<DragToChangeWorld> ().menu = mb;
		for (int i = 0; i < 3; i++) {
			LeaderBoardStar s = Button ("Star" + i, 17 + i, 3).AddComponent<LeaderBoardStar> ();
			s.rails = mr;
			// The stars are numbered 0 to 2.
			s.which = i;
		}
		Button ("SocialButton", 20, 1).AddComponent<ClickToSocial> ();
		Button ("CreditsButton", 22, 1).AddComponent<ClickToCredits> ();
		Button ("ResetAchievements", 22, -4).AddComponent<DebugRestartAchievements> ();
	}

	/// <summary>
	/// A run: GUI (Control and its children), cameras, parallax layers and water, the generator with
	/// the Start piece, the train and its cars.
	/// </summary>
	public static void Game ()
	{
		// The camera starts at x = SizeX = 56, where the Start piece ends.
		GameObject cam = Begin (SizeX);
		cam.AddComponent<CameraFollow> ().camScale = new Vector2 (20, 11.25f);
		SoundHolder sh = cam.AddComponent<SoundHolder> ();
		sh.music100 = Clip ("music100", 120);
		sh.music120 = Clip ("music120", 120);
		sh.music140 = Clip ("music140", 120);
		sh.music160 = Clip ("music160", 120);
		// The three lose tracks share one clip, and music160Lose is never set.
		sh.music100Lose = sh.music120Lose = sh.music140Lose = Clip ("lose", 4);
		GameObject gui = Obj ("GUI Camera");
		gui.AddComponent<Camera> ();
		gui.AddComponent<CameraGUI> ();

		GameObject control = Obj ("Control");
		control.tag = "Control";
		control.AddComponent<Control> ();
		for (int i = 0; i < 2; i++) {
			GameObject h = Obj (i == 0 ? "FrontHint" : "BackHint", control, i == 0 ? 8 : -8);
			h.AddComponent<Image> ();
			ShakeCamera sc = h.AddComponent<ShakeCamera> ();
			sc.front = i == 0;
			sc.upTextureDesktop = Sprite.Create ();
			sc.downTextureDesktop = Sprite.Create ();
			sc.neutralTextureDesktop = Sprite.Create ();
		}
		GameObject hint = Obj ("GUIHint", control);
		GUIHint gh = hint.AddComponent<GUIHint> ();
		gh.text = hint.AddComponent<Text> ();
		gh.arrowFront = Obj ("ArrowFront", control, 8, -2);
		gh.arrowBack = Obj ("ArrowBack", control, -8, -2);
		GameObject pause = Obj ("Pause", control);
		PauseImage pi = pause.AddComponent<PauseImage> ();
		pi.image = pause.AddComponent<Image> ();
		pi.pauseIcon = Obj ("PauseIcon", pause).AddComponent<Image> ();
		GameObject panel = Obj ("RecordPanel", control, 0, 4);
		panel.AddComponent<Animator> ();
		GameObject rec = Obj ("Record", panel);
		rec.AddComponent<Text> ();
		Record r = rec.AddComponent<Record> ();
		r.music = new AudioMixer ();
		r.sounds = new AudioMixer ();
		r.music.SetFloat ("MasterVolume", 0);
		r.sounds.SetFloat ("MasterVolume", -5);
		BackButton bb = Obj ("BackButton", control).AddComponent<BackButton> ();
		// The BackButton is given a fresh empty root object to destroy.
		bb.toDestroy = Obj ("EditorGrid");
		// The host invokes these onClick listeners when the mouse button goes up on their object.
		bb.gameObject.AddComponent<Button> ().onClick.AddListener (bb.Back);
		pause.AddComponent<Button> ().onClick.AddListener (r.TooglePause);

		for (int i = 0; i < Values.parallaxLevels; i++)
			Obj ("parallax" + i).AddComponent<ParallaxBackground> ().parallax =
				new Vector2 (Mathf.Pow (Values.parallaxFactorX, -i), Mathf.Pow (Values.parallaxFactorY, -i));
		GameObject water = Obj ("Water", null, SizeX, -6);
		water.AddComponent<SpriteRenderer> ();
		water.AddComponent<AnimatedWater> ();

		GameObject level = Obj ("Level");
		level.tag = "Background";
		level.AddComponent<BackgroundGenerator> ();
		GameObject start = Obj ("Start", level, SizeX - 10);
		start.tag = "Start";
		// The Start piece is ten flat rails from x = SizeX - 10 = 46, and its first entering rail
		// becomes the train's rail.
		RailPreset first = Pieces.Build (start, 0, new[] { "----------" });
		// Any other value, including the default "matrix", gives LevelGeneratorMatrix.
		if (Generator == "progressive")
			level.AddComponent<LevelGeneratorProgressive> ();
		else if (Generator == "classic")
			level.AddComponent<LevelGenerator> ().presets = Pieces.Holder (LogicPrefab.GetComponent<PersistentLevel> ());
		else
			level.AddComponent<LevelGeneratorMatrix> ();

		// The train body sits at SizeX - 7 = 49, with its cars at 50 and 48 on the Start piece.
		Train ("Train", SizeX - 7, 0, first.enterings[0], true, out _);
	}

	public static void Intro ()
	{
		GameObject cam = Begin ();
		AudioSource music = cam.GetComponent<AudioSource> ();
		// The clip lasts 9 s, and the six lines at 1.25 s each take 7.5 s.
		music.clip = Clip ("intro", 9);
		cam.AddComponent<MusicHolder> ().music = music;
		GameObject comic = Obj ("Comic");
		comic.AddComponent<Animator> ();
		IntroComic ic = comic.AddComponent<IntroComic> ();
		ic.yellowText = Label ("Yellow", comic);
		ic.purpleText = Label ("Purple", comic);
		string[] lines = { "Y:The line is open again.", "P:Who drives the first train?", "Y:You do. Both cars.",
			"P:Up and down, front and back?", "Y:Keep them together!", "P:Here we go." };
		ic.dialogs = new IntroComic.Dialog[lines.Length];
		for (int i = 0; i < lines.Length; i++) {
			// The first character picks the speaker, and Substring(2) drops the two-character
			// prefix. "P:Here we go." gives purple "Here we go." and an empty yellow line.
			bool yellow = lines[i][0] == 'Y';
			ic.dialogs[i] = new IntroComic.Dialog { yellow = yellow ? lines[i].Substring (2) : "",
				purple = yellow ? "" : lines[i].Substring (2), time = 1.25f };
		}
	}

	/// <summary>
	/// A speech box (an Image) under parent with its Text as a child.
	/// </summary>
	static Text Label (string name, GameObject parent)
	{
		GameObject box = Obj (name + "Box", parent);
		box.AddComponent<Image> ();
		return Obj (name + "Text", box).AddComponent<Text> ();
	}

	/// <summary>
	/// A live object by name, the active ones first.
	/// </summary>
	public static GameObject Find (string name)
	{
		GameObject g = GameObject.Find (name);
		// GameObject.Find only sees active objects. The fallback scans every live scene object in
		// creation order, so inactive ones such as the good train in Credits are found too. Prefab
		// objects are outside every scene and are never returned.
		return g != null ? g : Host.Objects.FirstOrDefault (o => o.name == name);
	}

	/// <summary>
	/// One line: scene, Logic state, mode, world, run time, record of the mode, train and car positions.
	/// </summary>
	public static string Status ()
	{
		StringBuilder s = new StringBuilder ("scene " + SceneManager.GetActiveScene ().name);
		GameObject lo = GameObject.FindGameObjectWithTag ("Logic");
		if (lo != null) {
			Logic l = lo.GetComponent<Logic> ();
			// The record shown is the one stored for the current mode, indexed by GetMode.
			s.AppendFormat (" state {0} mode {1} world {2} time {3:F2} record {4:F2}", l.GetState (), l.GetMode (),
				l.world, l.time, l.recordTime[l.GetMode ()]);
		}
		GameObject t = GameObject.FindGameObjectWithTag ("Train");
		if (t != null)
			s.Append (" train " + Pos (t));
		// Player-tagged objects without a Movement, such as the menu characters, are skipped.
		// Front or back comes from Movement.front.
		foreach (GameObject p in GameObject.FindGameObjectsWithTag ("Player")) {
			Movement m = p.GetComponent<Movement> ();
			if (m != null)
				s.Append ((m.front ? " front " : " back ") + Pos (p));
		}
		return s.ToString ();
	}

	static string Pos (GameObject g)
	{
		Vector3 p = g.transform.position;
		// The result has two decimals, for example "(49.00, 0.00)".
		return string.Format ("({0:F2}, {1:F2})", p.x, p.y);
	}

	/// <summary>
	/// The object's position and each component's public fields with their values.
	/// </summary>
	public static string Show (GameObject g)
	{
		StringBuilder s = new StringBuilder (string.Format ("{0} {1} tag {2} layer {3} at {4}\n", g.name,
			g.activeInHierarchy ? "active" : "inactive", g.tag, g.layer, Pos (g)));
		foreach (Component c in g.GetComponents<Component> ()) {
			s.Append ("  " + c.GetType ().Name);
			// DeclaredOnly lists only fields declared on the component's own class, not those it
			// inherits.
			foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				s.Append (" " + f.Name + "=" + Value (f.GetValue (c)));
			s.Append ('\n');
		}
		return s.ToString ();
	}

	static string Value (object v)
	{
		// An engine object is shown by its name, or as "null" when it compares equal to null.
		if (v is Object o)
			return o != null ? o.name : "null";
		if (v is IEnumerable e && !(v is string)) {
			object[] a = e.Cast<object> ().ToArray ();
			// Only the first eight items are shown, then the total count: a 32-element array
			// prints eight values followed by ", ... 32". Each item is formatted through Value
			// again, so nested arrays are handled too.
			return "[" + string.Join (", ", a.Take (8).Select (Value)) + (a.Length > 8 ? ", ... " + a.Length : "") + "]";
		}
		return v == null ? "null" : v.ToString ();
	}
}
