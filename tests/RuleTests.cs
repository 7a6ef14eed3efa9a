/*
 * Checks the game's rules with xUnit cases. Each case loads a scene through the shared GameTest
 * helpers and drives input and time with Run scripts. It reaches private members by name with
 * Call, Field and SetField. It then asserts on component state, on static Control values and on
 * the platform calls logged to Out. The static helpers build rails, fill colour patterns and look
 * up easing curves by name. The reflection-only cases for the mods and easings never load a scene.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: lane changes, the split, progression, painting, generation,
/// framing and the math helpers.
/// </summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Builds a rail at (x, y) with the given type, one-pass flag and starting passState. Its child
	/// light carries an Animator and a DirectionLight, so the slider case can read the light's
	/// state through GetComponentsInChildren.
	/// </summary>
	static Rail NewRail (float x, float y, Rail.RailType type, bool onePass = false, int pass = 0)
	{
		GameObject g = Scenes.Obj ("testRail", null, x, y);
		Rail r = g.AddComponent<Rail> ();
		r.type = type;
		r.onePass = onePass;
		r.passState = pass;
		GameObject light = Scenes.Obj ("testLight", g);
		light.AddComponent<Animator> ();
		light.AddComponent<DirectionLight> ();
		return r;
	}

	/// <summary>
	/// Straight results are angle 0 and angled results are ±25. An up rail ignores a down press,
	/// and a down rail ignores an up press. On an open rail the held key wins, and a stored pass of
	/// ±1 is used only when nothing is held. On one-pass rails the held key plays no part in these
	/// rows: the angle is 25 times the stored pass. An up rail then cycles 1→0, 0→1 and -1→1, and a
	/// down rail cycles -1→0 and 0→-1.
	/// </summary>
	[Theory]
	[InlineData (Rail.RailType.just_up, false, 0, -1, 25, 0)]
	[InlineData (Rail.RailType.just_down, false, 0, 1, -25, 0)]
	[InlineData (Rail.RailType.up, false, 0, 1, 25, 0)]
	[InlineData (Rail.RailType.up, false, 0, -1, 0, 0)]
	[InlineData (Rail.RailType.three, false, 0, 1, 25, 0)]
	[InlineData (Rail.RailType.three, false, 0, -1, -25, 0)]
	[InlineData (Rail.RailType.down, false, 0, -1, -25, 0)]
	[InlineData (Rail.RailType.down, false, 0, 1, 0, 0)]
	[InlineData (Rail.RailType.open, false, 1, 0, 25, 1)]
	[InlineData (Rail.RailType.open, false, -1, 0, -25, -1)]
	[InlineData (Rail.RailType.open, false, 0, 0, 0, 0)]
	[InlineData (Rail.RailType.open, false, 1, -1, -25, 1)]
	[InlineData (Rail.RailType.up, true, 1, -1, 25, 0)]
	[InlineData (Rail.RailType.up, true, 0, 1, 0, 1)]
	[InlineData (Rail.RailType.up, true, -1, 0, -25, 1)]
	[InlineData (Rail.RailType.down, true, -1, 1, -25, 0)]
	[InlineData (Rail.RailType.down, true, 0, 0, 0, -1)]
	public void SliderFollowsRailTypeHeldStateAndOnePassFlips (Rail.RailType type, bool onePass, int pass, int held, int angle, int newPass)
	{
		Load (3);
		Movement m = L.f.GetComponent<Movement> ();
		Rail r = NewRail (50, 3, type, onePass, pass);
		Control.frontState = held;
		Call (m, "UpdateSlider", r);
		Assert.Equal (angle, m.slider.angle);
		// currentDirection is expected to be the sign of the angle, so a straight rail leaves it
		// at 0.
		Assert.Equal (Math.Sign (angle), Field (m, "currentDirection"));
		// An angled slider moves its anchor 0.3 ahead and half a unit toward the turn. For
		// example, angle -25 on a rail at (50, 3) gives (50.3, 2.5).
		if (angle == 0)
			Assert.True (m.slider.anchor == new Vector2 (50, 3));
		else
			Assert.True (m.slider.anchor == new Vector2 (50.3f, 3 + 0.5f * Math.Sign (angle)));
		Assert.Equal (angle == 0 ? 7.5f : 3.3f, m.slider.limits.max);
		Assert.Equal (newPass, r.passState);
		// Only one-pass rails copy their new passState to the light, so the light of any other
		// rail stays at 0.
		Assert.Equal (onePass ? newPass : 0, r.GetComponentsInChildren<DirectionLight> ()[0].state);
		Clean ();
	}

	/// <summary>
	/// The rail sits dx ahead of the train. Offsets 0.5 and 1.0 may still switch the slider, while
	/// 1.2 and -0.2 are outside the window. A switch also needs a fresh press, meaning lastState
	/// differs from held. It also needs a heading the rail allows. An up rail already turning up
	/// stays at the sentinel 7, but a down press on it straightens the slider to 0.
	/// </summary>
	[Theory]
	[InlineData (0.5f, Rail.RailType.up, 0, 1, 0, 25)]
	[InlineData (1.0f, Rail.RailType.up, 0, 1, 0, 25)]
	[InlineData (1.2f, Rail.RailType.up, 0, 1, 0, null)]
	[InlineData (-0.2f, Rail.RailType.up, 0, 1, 0, null)]
	[InlineData (0.5f, Rail.RailType.up, 1, 1, 0, null)]
	[InlineData (0.5f, Rail.RailType.up, 0, 1, 1, null)]
	[InlineData (0.5f, Rail.RailType.down, 0, 1, 0, null)]
	[InlineData (0.5f, Rail.RailType.open, 0, 1, 0, null)]
	[InlineData (0.5f, Rail.RailType.three, 0, -1, 0, -25)]
	[InlineData (0.5f, Rail.RailType.up, 0, -1, 1, 0)]
	[InlineData (0.5f, Rail.RailType.just_down, 0, -1, 0, null)]
	public void LateKeyPressSwitchesOnlyInsideTheWindowAndOnAllowedRails (float dx, Rail.RailType type, int last, int held, int dir, int? angle)
	{
		Load (3);
		Movement m = L.f.GetComponent<Movement> ();
		Vector3 p = m.transform.position;
		m.currentRail = NewRail (p.x + dx, p.y, type);
		m.slider.angle = 7;
		SetField (m, "lastState", last);
		SetField (m, "currentDirection", dir);
		Control.frontState = held;
		Call (m, "Update");
		// A null expected angle means the sentinel 7 set above must survive. almostMissed must be
		// true exactly when the switch happened.
		Assert.Equal (angle ?? 7, m.slider.angle);
		Assert.Equal (angle != null, m.almostMissed);
		// lastState takes the held value whether or not a switch happened.
		Assert.Equal (held, Field (m, "lastState"));
		Clean ();
	}

	/// <summary>
	/// Lifting the front car 1.5 splits the train unless almostMissed is set, and a lift of 1.0
	/// never splits. Moving the back car 2.5 ahead splits it even when almostMissed is set.
	/// </summary>
	[Theory]
	[InlineData (1.5f, 0, false, true)]
	[InlineData (1.5f, 0, true, false)]
	[InlineData (1.0f, 0, false, false)]
	[InlineData (0, 2.5f, false, true)]
	[InlineData (0, 2.5f, true, true)]
	public void TrainSplitsOnStretchUnlessAlmostMissedOrWhenBackCarLeads (float frontDy, float backDx, bool almost, bool split)
	{
		Load (3);
		// Waits 0.2 so the level is running before the cars are moved.
		Run ("wait 0.2");
		L.f.transform.position += new Vector3 (0, frontDy, 0);
		L.b.transform.position += new Vector3 (backDx, 0, 0);
		L.f.GetComponent<Movement> ().almostMissed = almost;
		Call (Get<TrainMaxSpeed> ("Train"), "FixedUpdate");
		Assert.Equal (split, L.GetState () == Logic.GameState.Lost);
		// A split must disable every HingeJoint2D on Train and report the score. A train that
		// holds keeps every joint enabled.
		Assert.All (Find ("Train").GetComponents<HingeJoint2D> (), j => Assert.Equal (!split, j.enabled));
		Assert.Equal (split, Out.ToString ().Contains ("Social: ReportScore"));
		Clean ();
	}

	/// <summary>
	/// Entries are separated by '|' and run in order. A touch steers the front on the right half of
	/// the screen and the back on the left. The upper half gives +1 and the lower half -1, and a
	/// touch overrides a key held for the same car. When up and down keys are both held, the
	/// expected result is -1.
	/// </summary>
	[Theory]
	[InlineData ("key UpArrow", 1, 0)]
	[InlineData ("key I|key W", 1, 1)]
	[InlineData ("key UpArrow|key DownArrow|key E|key S", -1, -1)]
	[InlineData ("key K|key D", -1, -1)]
	[InlineData ("touch 1500 900", 1, 0)]
	[InlineData ("key UpArrow|key W|touch 1500 100", -1, 1)]
	[InlineData ("touch 100 900", 0, 1)]
	[InlineData ("key S|touch 100 100", 0, -1)]
	public void KeysThenTouchQuartersSetTheSteering (string input, int front, int back)
	{
		Load (3);
		Run (input.Split ('|'));
		Run ("wait 0.02");
		Assert.Equal (front, Control.frontState);
		Assert.Equal (back, Control.backState);
		Run ("release UpArrow", "release I", "release DownArrow", "release K", "release W", "release E", "release S", "release D", "untouch", "wait 0.02");
		// Releasing every key and the touch must bring the two states back to a zero sum.
		Assert.Equal (0, Control.frontState + Control.backState);
		Clean ();
	}

	[Fact]
	public void WonGameSpeedsTheCreditsTrainAndPlaysTheBeatenClip ()
	{
		Host.Load (1);
		L.gameWon = true;
		Run ("wait 0.1");
		Assert.Equal (12, Get<TrainMaxSpeed> ("BadTrain").maxSpeed);
		AudioSource source = Camera.main.GetComponent<AudioSource> ();
		Assert.Equal ("beaten", source.clip.name);
		Assert.True (source.isPlaying);
		Clean ();
	}

	[Fact]
	public void CreditsButtonLoadsTheCreditsByName ()
	{
		Load (2);
		Run ("click CreditsButton");
		Assert.Equal (1, Scene);
		Clean ();
	}

	/// <summary>
	/// Thirty seconds is 0.5 minutes, and 1.125 equals 1 plus a quarter of 0.5.
	/// </summary>
	[Theory]
	[InlineData (30, 0.5f, 1.125f)]
	public void TimeFactorIsMinutesSpeedFactorAQuarterOfIt (float time, float minutes, float speed)
	{
		Host.Load (2);
		L.time = time;
		Assert.Equal (minutes, L.GetTimeFactor (), 4);
		Assert.Equal (speed, L.GetSpeedFactor (), 4);
	}

	/// <summary>
	/// Lose only acts while Playing. It reports the score in milliseconds, so 12.345 s becomes
	/// 12345. It keeps recordTime[0] at the longest run, which means a later 5 s loss leaves the
	/// record at 12.345.
	/// </summary>
	[Fact]
	public void LoseOnlyWhilePlayingRecordOnlyWhenBeaten ()
	{
		Load (3);
		Assert.Equal (0, L.GetDeadTime ());
		L.time = 12.345f;
		L.Lose ();
		Assert.Equal (Logic.GameState.Lost, L.GetState ());
		Assert.Equal (Time.time, L.GetDeadTime ());
		Assert.Equal (12.345f, L.recordTime[0]);
		// A second Lose while already Lost must not report a second score.
		L.Lose ();
		Assert.Equal (1, Count ("Social: ReportScore 12345 LEADERBOARD_ID_1"));
		L.SetState (Logic.GameState.Playing);
		L.time = 5;
		L.Lose ();
		Assert.Equal (12.345f, L.recordTime[0]);
		Assert.Equal (1, Count ("Social: ReportScore 5000 LEADERBOARD_ID_1"));
		// In Menu, Lose changes nothing: the state stays Menu, the record stays the same and no
		// score is reported.
		L.SetState (Logic.GameState.Menu);
		L.time = 20;
		L.Lose ();
		Assert.Equal (Logic.GameState.Menu, L.GetState ());
		Assert.Equal (12.345f, L.recordTime[0]);
		Assert.DoesNotContain ("ReportScore 20000", Out.ToString ());
		Clean ();
	}

	[Fact]
	public void LastTrainThroughLastWorldWinsTheGameOnceFirstStartLevelWins ()
	{
		Load (3);
		// The second StartLevel call must be ignored, so world 3 in mode 2 stays.
		L.StartLevel (3, 2);
		L.StartLevel (0, 1);
		Run ("wait 0.05");
		Assert.Equal (2, L.GetMode ());
		Assert.Equal (3, L.world);
		Assert.True (Find ("high_speed").activeInHierarchy);
		// With worldTime at 0.5, waiting 0.55 takes the train past the end of the last world and
		// wins the game.
		L.worldTime = 0.5f;
		Run ("wait 0.55");
		Assert.True (L.gameWon);
		Assert.Equal (1, Count ("Social: ReportProgress ACHIEVEMENT_ID_ALL_GOLDS 100"));
		// Waiting longer must not repeat the achievement report. Only one unlocked flag may be
		// set, and the state stays Playing.
		Run ("wait 0.6");
		Assert.Equal (1, Count ("Social: ReportProgress ACHIEVEMENT_ID_ALL_GOLDS 100"));
		Assert.Equal (1, L.unlocked.Cast<bool> ().Count (u => u));
		Assert.Equal (Logic.GameState.Playing, L.GetState ());
		Clean ();
	}

	[Fact]
	public void IntroEndsByItselfHalfASecondAfterTheLastDialog ()
	{
		Load (4);
		// At 7.9 s the intro scene is still showing its last line. By 8.1 s it has moved to scene
		// 3 and play has begun.
		Run ("wait 7.9");
		Assert.Equal (4, Scene);
		Assert.Equal ("Here we go.", Get<UnityEngine.UI.Text> ("PurpleText").text);
		Run ("wait 0.2");
		Assert.Equal (3, Scene);
		Assert.Equal (Logic.GameState.Playing, L.GetState ());
		Clean ();
	}

	[Fact]
	public void FocusLossInTheEditorDoesNotPause ()
	{
		Load (3);
		Application.isEditor = true;
		Run ("focus off", "wait 0.1");
		Assert.Equal (1, Time.timeScale);
		Clean ();
	}

	/// <summary>
	/// Fills a full pattern with one red value, so each pattern can be told apart by the sprite
	/// index it should lead to.
	/// </summary>
	static Color32[] Pattern (PersistentBackground bg, byte r) =>
		Enumerable.Repeat (new Color32 (r, 0, 0, 255), bg.patternWidth * bg.patternHeight).ToArray ();

	/// <summary>
	/// Transition -1 means no transition, and y is the tile's local height with baseY at 0. A name
	/// lists PersistentBackground fields read by reflection, while "#n" means bg.sprites[n]. In the
	/// forest, heights 0, 2 and ±5 give grass, bush and trees. Worlds 1 to 3 use their pattern at
	/// height 5, so world 1 expects sprites[3] from the red value 3. Transitions 1 to 3 expect the
	/// red value of their transition pattern.
	/// </summary>
	[Theory]
	[InlineData (0, -1, 0, 0, "grass0 grass1")]
	[InlineData (0, -1, 2, 0, "bush0 bush1")]
	[InlineData (0, -1, 5, 0, "tree0 tree1 tree2")]
	[InlineData (0, -1, -5, 0, "tree0 tree1 tree2")]
	[InlineData (1, -1, 5, 0, "#3")]
	[InlineData (1, -1, 1, 0, "afterBush0 afterBush1")]
	[InlineData (1, -1, 0, 0, "cityBushMiddle")]
	[InlineData (2, -1, 5, 0, "#4")]
	[InlineData (2, -1, 1, 1.5f, "riftFloorMiddle")]
	[InlineData (2, -1, 0, 0, "riftEdge0 riftEdge1 riftEdge2 riftEdge3")]
	[InlineData (2, -1, -1, 0, "afterEdge0 afterEdge1 afterEdge2 afterEdge3")]
	[InlineData (2, -1, -4, 0, "nullSprite")]
	[InlineData (3, -1, 5, 0, "#6")]
	[InlineData (3, -1, 0, 0, "nightRailMiddle")]
	[InlineData (1, 0, 0, 0, "#27")]
	[InlineData (0, 1, 5, 0, "#26")]
	[InlineData (0, 2, 0, 0, "#5")]
	[InlineData (0, 3, 0, 0, "#8")]
	public void TilesArePaintedFromTheWorldsSetsOrPatterns (int world, int transition, int y, float top, string expect)
	{
		Load (3);
		PersistentBackground bg = L.GetComponent<PersistentBackground> ();
		BackgroundGenerator gen = Get<BackgroundGenerator> ("Level");
		bg.patternCity = Pattern (bg, 3);
		bg.patternCliff = Pattern (bg, 4);
		bg.patternNight = Pattern (bg, 6);
		bg.transForestCity = Pattern (bg, 26);
		bg.transCityCliff = Pattern (bg, 5);
		bg.transCliffNight = Pattern (bg, 8);
		L.world = world;
		SetField (gen, "transitionTo", transition);
		SetField (gen, "baseY", 0f);
		bg.currentBackground[3, 5, 0].transform.localPosition = new Vector3 (3, y, 0);
		Vector2 lim = new Vector2 (top, 0);
		// The same limit vector is passed for all three limit arguments. Its x value is top, which
		// only the rift floor row sets, to 1.5.
		Call (gen, "AssignSprite", 3, 5, lim, lim, lim);
		Sprite[][] sets = expect.StartsWith ("#") ? new[] { bg.sprites[int.Parse (expect.Substring (1))] } :
			expect.Split (' ').Select (n => (Sprite[])typeof (PersistentBackground).GetField (n).GetValue (bg)).ToArray ();
		// Any one candidate set may be chosen, but every parallax layer of tile (3, 5) must match
		// that one set.
		Assert.Contains (sets, set => Enumerable.Range (0, Values.parallaxLevels).All (k =>
			bg.currentBackground[3, 5, k].GetComponent<SpriteRenderer> ().sprite == set[k]));
		Clean ();
	}

	[Fact]
	public void MatrixProbabilityRowsSumToOne ()
	{
		Load (3);
		float[,,] p = (float[,,])Field (Get<LevelGeneratorMatrix> ("Level"), "probabilityMatrix");
		for (int i = 0; i < 4; i++)
			for (int j = 0; j < 4; j++)
				Assert.Equal (1, p[i, j, 0] + p[i, j, 1] + p[i, j, 2] + p[i, j, 3], 4);
		// The first entry must come out as 0.25/3.25, about 0.077.
		Assert.Equal (0.25f / 3.25f, p[0, 0, 0], 4);
	}

	/// <summary>
	/// Mode 2 uses the full camScale height of 11.25. In every row the camera sits pct percent of
	/// the view width ahead of the train. For example, a 1920×1080 screen at size 7.5 is 26.67
	/// wide, and 25% of that is 6.667.
	/// </summary>
	[Theory]
	[InlineData (0, 25, 1920, 1080, 7.5f, 6.667f)]
	[InlineData (2, 25, 1920, 1080, 11.25f, 10)]
	[InlineData (1, 50, 1080, 1080, 25, 25)]
	public void CameraFramesTrainFromCamScaleModeAndLeftPercentage (int mode, float pct, int w, int h, float ortho, float margin)
	{
		Load (3);
		Assert.Equal (new Vector2 (20, 11.25f), Get<CameraFollow> ("Main Camera").camScale);
		L.StartLevel (0, mode);
		Run ("wait 0.05");
		Get<CameraFollow> ("Main Camera").wantedLeftPercentage = pct;
		Screen.width = w;
		Screen.height = h;
		Run ("wait 0.05");
		Assert.Equal (ortho, Camera.main.orthographicSize, 3);
		Assert.Equal (margin, Camera.main.transform.position.x - Find ("Train").transform.position.x, 2);
		Clean ();
	}

	/// <summary>
	/// mod wraps into 0..n-1, so -1 mod 4 is 3. loopingMod fits a period of 2n with the upper half
	/// mirrored: 3 becomes 2, 6 becomes 0, and -1 wraps to 5 and mirrors to 0. clampMod pins values
	/// to 0..n-1.
	/// </summary>
	[Theory]
	[InlineData ("mod", -1, 4, 3)]
	[InlineData ("mod", -4, 4, 0)]
	[InlineData ("loopingMod", 2, 3, 2)]
	[InlineData ("loopingMod", 3, 3, 2)]
	[InlineData ("loopingMod", 6, 3, 0)]
	[InlineData ("loopingMod", -1, 3, 0)]
	[InlineData ("loopingMod", -6, 3, 0)]
	[InlineData ("clampMod", -1, 3, 0)]
	[InlineData ("clampMod", 0, 3, 0)]
	[InlineData ("clampMod", 2, 3, 2)]
	[InlineData ("clampMod", 3, 3, 2)]
	public void ModsWrapBounceOrClamp (string fn, int a, int n, int expected)
	{
		Assert.Equal (expected, typeof (MathUtils).GetMethod (fn).Invoke (null, new object[] { a, n }));
	}

	/// <summary>
	/// Takes "Type.Method" for a nested Easing class, or a bare name for a method on Easing itself.
	/// </summary>
	static float Ease (string curve, float k)
	{
		string[] p = curve.Split ('.');
		Type t = p.Length == 1 ? typeof (Easing) : typeof (Easing).GetNestedType (p[0]);
		return (float)t.GetMethod (p[p.Length - 1]).Invoke (null, new object[] { k });
	}

	[Fact]
	public void EveryEasingStartsAtZeroAndEndsAtOne ()
	{
		var curves = typeof (Easing).GetNestedTypes ().SelectMany (t => new[] { "In", "Out", "InOut" }.Select (m => t.Name + "." + m));
		// Ten nested curve families, each with In, Out and InOut, give 30 curves. Linear is added
		// on top.
		Assert.Equal (30, curves.Count ());
		foreach (string c in curves.Append ("Linear")) {
			Assert.True (Math.Abs (Ease (c, 0)) < 1e-3, c + " at 0");
			Assert.True (Math.Abs (Ease (c, 1) - 1) < 1e-3, c + " at 1");
		}
	}

	/// <summary>
	/// Quadratic InOut at 0.75 gives 1 - 2·0.25², which is 0.875. Each Bounce.Out input is the
	/// start of a segment, where the squared term is zero. The output there is that segment's
	/// constant: 0.75, 0.9375 or 0.984375.
	/// </summary>
	[Theory]
	[InlineData ("Quadratic.InOut", 0.75f, 0.875f)]
	[InlineData ("Quadratic.InOut", 0.5f, 0.5f)]
	[InlineData ("Cubic.InOut", 0.5f, 0.5f)]
	[InlineData ("Sinusoidal.InOut", 0.5f, 0.5f)]
	[InlineData ("Exponential.InOut", 0.5f, 0.5f)]
	[InlineData ("Elastic.InOut", 0.5f, 0.5f)]
	[InlineData ("Back.InOut", 0.5f, 0.5f)]
	[InlineData ("Bounce.InOut", 0.5f, 0.5f)]
	[InlineData ("Bounce.Out", 1.5f / 2.75f, 0.75f)]
	[InlineData ("Bounce.Out", 2.25f / 2.75f, 0.9375f)]
	[InlineData ("Bounce.Out", 2.625f / 2.75f, 0.984375f)]
	public void EasingsHitTheirDocumentedValues (string curve, float k, float expected)
	{
		Assert.Equal (expected, Ease (curve, k), 4);
	}
}
