using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test per job of the game, run through the player's scenes and commands.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void SplashFadesInHoldsFadesOutThenLoadsCredits ()
	{
		Load (0);
		SpriteRenderer moss = Get<SpriteRenderer> ("Moss");
		// The waits add up to 0.25, 1.0, 1.8 and 2.1 seconds. These cover mid fade-in (red
		// channel), full white, alpha fading out while still on scene 0, and then the credits
		// scene.
		Run ("wait 0.25");
		Assert.InRange (moss.color.r, 0.3f, 0.7f);
		Run ("wait 0.75");
		// Color == accepts a summed channel difference below 1e-5, so small float error left by
		// the fade still counts as white.
		Assert.True (moss.color == Color.white);
		Assert.True (Camera.main.backgroundColor == Values.titleBackground);
		Run ("wait 0.8");
		Assert.Equal (0, Scene);
		Assert.InRange (moss.color.a, 0.1f, 0.6f);
		Run ("wait 0.3");
		Assert.Equal (1, Scene);
		Assert.NotNull (Find ("BadTrain"));
		Clean ();
	}

	[Fact]
	public void CreditsBadTrainBrakesAndCrashesGoodTrainTakesOverClickGoesToMenu ()
	{
		Load (1);
		GameObject bad = Find ("BadTrain");
		TrainCrash crash = bad.GetComponent<TrainCrash> ();
		TrainMaxSpeed speed = bad.GetComponent<TrainMaxSpeed> ();
		// The bad train must break within 5 seconds and be between x 18 and 20 when it does.
		Assert.True (Until (() => (bool)Field (crash, "broken"), 5));
		Assert.InRange (bad.transform.position.x, 18, 20);
		Run ("wait 1");
		Assert.InRange (speed.maxSpeed, 1, 5.9f);
		Assert.False (Find ("GoodTrain").activeInHierarchy);
		Assert.True (Until (() => (bool)Field (crash, "dead"), 8));
		// At death the front car has rolled on to x 30.5 to 32.5 and every hinge is off; only then
		// does the good train appear.
		Assert.InRange (Find ("BadTrainFront").transform.position.x, 30.5f, 32.5f);
		Assert.All (bad.GetComponents<HingeJoint2D> (), j => Assert.False (j.enabled));
		Assert.True (Find ("GoodTrain").activeInHierarchy);
		Rail good = Get<GoodTrain> ("GoodTrain").goodRail;
		Assert.Equal (Rail.RailType.just_up, good.type);
		Assert.Equal (1, good.passState);
		// the good train climbs from the lower track onto the main one
		Assert.True (Until (() => Find ("GoodTrainBack").transform.position.x > 46, 8));
		// Both good cars must end on the main track at y 0, to one decimal, once the back one
		// passes x 46.
		Assert.Equal (0, Find ("GoodTrainFront").transform.position.y, 1);
		Assert.Equal (0, Find ("GoodTrainBack").transform.position.y, 1);
		Assert.Equal (Logic.GameState.Menu, L.GetState ());
		// A press with no target, followed by one frame, is enough to leave the credits for the
		// menu.
		Host.MouseDown (null);
		Host.Frame (1 / 60f);
		Assert.Equal (2, Scene);
		Clean ();
	}

	[Fact]
	public void MenuDragScrollsWithMomentumAndSendsCharactersToWork ()
	{
		Load (2);
		Transform cam = Camera.main.transform;
		MoveToPoint c0 = Get<MoveToPoint> ("Character0");
		Assert.Equal (10, cam.position.x, 3);
		// Ten steps of 20 pixels move the pointer 200 pixels left; the camera must follow by 1.5
		// to 2.5 units from x 10 without sending a character off.
		Run ("mouse 1000 500", "down Main Camera", "wait 0.02");
		for (int i = 1; i <= 10; i++)
			Run ("mouse " + (1000 - 20 * i) + " 500", "wait 0.0167");
		float dragged = cam.position.x;
		Assert.InRange (dragged, 11.5f, 12.5f);
		Assert.False (c0.moving);
		// After release the camera keeps sliding, by more than 0.3 units in 0.1 seconds, and then
		// comes to rest between 13.1 and 15.17.
		Run ("up", "wait 0.1");
		Assert.True (cam.position.x > dragged + 0.3f);
		Run ("wait 2");
		Assert.InRange (cam.position.x, 13.1f, 15.17f);
		Assert.Equal (MoveToPoint.PlayerMenuState.working, Field (Get<CameraMenu> ("Main Camera"), "state"));
		// Vector3 == accepts a squared distance under 1e-10, so the character must stand on
		// Working0 to float precision.
		Assert.True (c0.transform.position == Find ("Working0").transform.position);
		Clean ();
	}

	[Fact]
	public void TrainAndWorldChangeByClickAndDragOnlyOntoUnlocked ()
	{
		Load (2);
		MenuRails rails = Get<MenuRails> ("Rails");
		MenuBackground worlds = Get<MenuBackground> ("Worlds");
		// While only the first train and world are unlocked, the down clicks change nothing.
		Run ("click TrainDown", "click WorldDown");
		Assert.Equal (0, rails.train);
		Assert.Equal (0, worlds.world);
		L.unlocked[1, 0] = true;
		L.unlocked[2, 1] = true;
		Run ("click TrainDown", "click WorldDown");
		Assert.Equal (1, rails.train);
		Assert.Equal (1, worlds.world);
		Assert.True (Find ("steam").activeSelf);
		Assert.False (Find ("cart").activeSelf);
		Assert.True (Find ("City").activeSelf);
		Assert.False (Find ("Forest").activeSelf);
		Run ("click TrainUp", "click WorldUp");
		Assert.Equal (0, rails.train);
		Assert.Equal (0, worlds.world);
		// drag down more than 1.5 units: next train; drag up more than 2 units: previous world
		Run ("mouse 960 540", "down TrainDrag", "wait 0.02", "mouse 960 380", "wait 0.02", "up", "wait 0.02");
		Assert.Equal (1, rails.train);
		Run ("mouse 960 540", "down WorldDrag", "wait 0.02", "mouse 960 340", "wait 0.02", "up", "wait 0.02");
		Assert.Equal (1, worlds.world);
		// From world 1, dragging up 160 pixels (540 to 700) keeps it, while 220 pixels (to 760)
		// goes back to world 0.
		Run ("mouse 960 540", "down WorldDrag", "wait 0.02", "mouse 960 700", "wait 0.02", "up", "wait 0.02");
		Assert.Equal (1, worlds.world);
		Run ("mouse 960 540", "down WorldDrag", "wait 0.02", "mouse 960 760", "wait 0.02", "up", "wait 0.02");
		Assert.Equal (0, worlds.world);
		Clean ();
	}

	[Fact]
	public void StartBoardsTrainLeavesIntroFirstGameAfter ()
	{
		Load (2);
		MoveToPoint c0 = Get<MoveToPoint> ("Character0");
		Run ("click StartButton");
		Assert.Equal (Logic.GameState.MenuLocked, L.GetState ());
		Assert.False (Find ("StartButton").GetComponent<Renderer> ().enabled);
		Assert.True (c0.moving);
		Run ("wait 0.25");
		// The walk is measured from x 3 over 6 units: 0.25 seconds in it must be 10 to 22 percent
		// done.
		Assert.InRange ((c0.transform.position.x - 3) / 6, 0.1f, 0.22f);
		Run ("wait 0.85");
		Assert.True (c0.transform.position == Find ("Boarding0").transform.position);
		GameObject cart = Find ("cart");
		Assert.Null (cart.transform.parent);
		float x = cart.transform.position.x;
		Run ("wait 0.5");
		// The unparented cart must cover 2.5 units in half a second, about 5 units per second,
		// checked to one decimal.
		Assert.Equal (x + 2.5f, cart.transform.position.x, 1);
		Assert.Equal (2, Scene);
		Run ("wait 2");
		Assert.Equal (4, Scene);
		// The first start passed through the intro, scene 4; on a second start Return leads
		// straight to the run.
		Run ("load 2", "wait 0.1", "press Return", "wait 3.5");
		Assert.Equal (3, Scene);
		Assert.Equal (Logic.GameState.Playing, L.GetState ());
		Clean ();
	}

	[Fact]
	public void IntroDialogsFollowTheMusicSecondTapSkips ()
	{
		Load (4);
		Text yellow = Get<Text> ("YellowText"), purple = Get<Text> ("PurpleText");
		AudioSource music = Camera.main.GetComponent<MusicHolder> ().music;
		Assert.True (music.isPlaying);
		Assert.Equal ("The line is open again.", yellow.text);
		Assert.Equal ("", purple.text);
		Run ("wait 1.4");
		Assert.Equal ("", yellow.text);
		Assert.Equal ("", purple.text);
		Run ("wait 0.2");
		Assert.Equal ("Who drives the first train?", purple.text);
		Assert.True (Get<Image> ("PurpleBox").enabled);
		Assert.False (Get<Image> ("YellowBox").enabled);
		// The purple line survives 1.5 seconds of paused music, so the dialogs follow the music
		// position; by the later checks the music has played 2.6 and then 3.0 seconds.
		music.Pause ();
		Run ("wait 1.5");
		Assert.Equal ("Who drives the first train?", purple.text);
		music.Play ();
		Run ("wait 1");
		Assert.Equal ("", yellow.text + purple.text);
		Run ("wait 0.4");
		Assert.Equal ("You do. Both cars.", yellow.text);
		// The first tap on the comic keeps scene 4; only the second one loads the run.
		Run ("click Comic");
		Assert.Equal (4, Scene);
		Run ("click Comic");
		Assert.Equal (3, Scene);
		Clean ();
	}

	[Fact]
	public void RunCountsTimeHeldKeysTakeTheRampRecordShowsTime ()
	{
		Load (3);
		Transform f = L.f.transform, b = L.b.transform;
		Run ("key UpArrow", "key W");
		// Both keys stay held for 540 frames of 1/60 second, 9 seconds in all, while the peak y of
		// each car is tracked.
		float topF = 0, topB = 0;
		for (int i = 0; i < 9 * 60; i++) {
			Host.Frame (1 / 60f);
			topF = Mathf.Max (topF, f.position.y);
			topB = Mathf.Max (topB, b.position.y);
		}
		Assert.Equal (1, Control.frontState);
		Assert.Equal (1, Control.backState);
		Assert.InRange (topF, 1.4f, 1.6f);
		Assert.InRange (topB, 1.4f, 1.6f);
		// past the obstacle of the intro piece (x 77) and alive
		Assert.True (b.position.x > 80);
		Assert.Equal (Logic.GameState.Playing, L.GetState ());
		Assert.Equal (9, L.time, 1);
		// The record shows the time with one decimal and " sec", e.g. "9.0 sec".
		Assert.Equal (L.time.ToString ("F1") + " sec", Get<Text> ("Record").text);
		Clean ();
	}

	[Theory]
	[InlineData ("matrix")]
	[InlineData ("progressive")]
	[InlineData ("classic")]
	public void TrackPiecesMatchLanesPassedGoBackgroundPaintedForForest (string generator)
	{
		// Set before loading, so each of the three cases builds its track with a different
		// generator.
		Scenes.Generator = generator;
		Load (3);
		GameObject start = GameObject.FindGameObjectWithTag ("Start");
		Run ("key UpArrow", "key W", "wait 8");
		// A destroyed object compares equal to null under Object ==, so this checks that the start
		// piece is gone.
		Assert.True (start == null);
		RailPreset[] p = Find ("Level").GetComponentsInChildren<RailPreset> ();
		Assert.True (p.Length > 3);
		// Neighbouring pieces must join: the count and heights of the entrances match the previous
		// exits, and e.g. a piece at (0, 0) with width 20 and outHeight 1 puts the next one at
		// (20, 1).
		for (int i = 1; i < p.Length; i++) {
			Assert.Equal (p[i - 1].exits.Length, p[i].enterings.Length);
			for (int k = 0; k < p[i].enterings.Length; k++)
				Assert.Equal (p[i - 1].exits[k].transform.position.y, p[i].enterings[k].transform.position.y, 3);
			Assert.True (p[i].transform.localPosition == p[i - 1].transform.localPosition + new Vector3 (p[i - 1].width, p[i - 1].outHeight, 0));
		}
		float camX = Camera.main.transform.position.x;
		// Track must reach at least 25 units ahead of the camera, and no piece may stay more than
		// 36.1 units behind it.
		Assert.True (p[p.Length - 1].exits[0].transform.position.x - camX >= 25);
		Assert.All (p, r => Assert.True (camX - r.exits[0].transform.position.x <= 36.1f));
		PersistentBackground bg = L.GetComponent<PersistentBackground> ();
		// Each forest set holds one sprite per parallax layer, so a tile on layer k must show the
		// k-th sprite of some set.
		Sprite[][] forest = { bg.grass0, bg.grass1, bg.bush0, bg.bush1, bg.tree0, bg.tree1, bg.tree2 };
		int painted = 0;
		for (int k = 0; k < Values.parallaxLevels; k++)
			foreach (GameObject tile in bg.currentBackground) {
				Sprite s = tile.GetComponent<SpriteRenderer> ().sprite;
				if (s != null && tile.transform.parent.name == "parallax" + k) {
					painted++;
					Assert.Contains (forest, set => set[k] == s);
				}
			}
		// With 10 by 4 tiles on 3 layers, at least 108 of the 120 tiles must be painted.
		Assert.True (painted >= bg.sizeX * bg.sizeY * Values.parallaxLevels * 0.9f);
		// layer 0's grid reaches past the view's right edge, rows centred on its backgroundY
		Vector3[] at = bg.currentBackground.Cast<GameObject> ().Where (g => g.transform.parent == bg.anchor.transform)
			.Select (g => g.transform.position).ToArray ();
		Assert.Equal (bg.sizeX * bg.sizeY, at.Length);
		Assert.True (at.Max (v => v.x) > camX + 20);
		// With backgroundY 0 and sizeY 6, the rows run from y -3 to y 2.
		Assert.Equal (bg.backgroundY - bg.sizeY / 2, at.Min (v => v.y));
		Assert.Equal (bg.backgroundY + bg.sizeY / 2 - 1, at.Max (v => v.y));
		Clean ();
	}

	[Fact]
	public void WorldsFollowUnlockAndReportThenNextTrainUnlocks ()
	{
		Load (3);
		// One-second worlds reach world 1 by 1.05 s and world 3 by 3.05 s; by 4.15 s the next
		// train has unlocked and its report is sent once, and it is not repeated by 5.25 s.
		L.worldTime = 1;
		Run ("wait 1.05");
		Assert.Equal (1, L.world);
		Assert.True (L.unlocked[0, 1]);
		Assert.Equal (1, Count ("Social: ReportProgress ACHIEVEMENT_ID_1_1 100"));
		Assert.False (L.unlocked[1, 0]);
		Run ("wait 2");
		Assert.Equal (3, L.world);
		Assert.Contains ("Social: ReportProgress ACHIEVEMENT_ID_1_3 100", Out.ToString ());
		Run ("wait 1.1");
		Assert.True (L.unlocked[1, 0]);
		Assert.Equal (1, Count ("Social: ReportProgress ACHIEVEMENT_ID_1_4 100"));
		Run ("wait 1.1");
		Assert.Equal (1, Count ("Social: ReportProgress ACHIEVEMENT_ID_1_4 100"));
		Assert.Equal (3, L.world);
		Assert.False (L.gameWon);
		Assert.Equal (Logic.GameState.Playing, L.GetState ());
		Clean ();
	}

	[Theory]
	[InlineData ("", false, false)]
	[InlineData ("UpArrow", true, false)]
	[InlineData ("", false, true)]
	public void LossKeepsRecordReportsScoreSpaceOrTapRetries (string key, bool split, bool mobile)
	{
		Run ("mobile " + (mobile ? "on" : "off"));
		Load (3);
		Transform hint = Find ("FrontHint").transform;
		Vector3 rest = hint.position;
		// Only the UpArrow case holds a key, and only in that case must every hinge of the train
		// end up off.
		if (key != "")
			Run ("key " + key);
		Assert.True (Until (() => L.GetState () == Logic.GameState.Lost, 9));
		// the crash shakes the steering hints, then they come back to their place
		Assert.True (Until (() => hint.position != rest, 2));
		Run ("wait 0.6");
		// Assert.Equal uses Vector3.Equals, which compares fields exactly, so the hint must return
		// to exactly its resting place.
		Assert.Equal (rest, hint.position);
		float t = L.time;
		Assert.InRange (t, 6.5f, 7.2f);
		Assert.Equal (t, L.recordTime[0]);
		// The score is sent in milliseconds with the fraction cut off, e.g. 6.5 seconds as 6500.
		Assert.Equal (1, Count ("Social: ReportScore " + (long)(t * 1000) + " LEADERBOARD_ID_1"));
		Assert.Equal (split, Find ("Train").GetComponents<HingeJoint2D> ().All (j => !j.enabled));
		Run ("release UpArrow", "wait 1");
		Assert.Equal (t, L.time);
		Assert.EndsWith (mobile ? "\nTAP TO RETRY" : "\nSPACE TO RETRY", Get<Text> ("Record").text);
		// Half a second after the retry the timer has restarted, the shorter run leaves the record
		// unchanged, and the train is back near Scenes.SizeX - 4.
		Run (mobile ? "touch 10 10" : "press Space", "wait 0.02", "untouch", "wait 0.48");
		Assert.Equal (Logic.GameState.Playing, L.GetState ());
		Assert.InRange (L.time, 0.4f, 0.6f);
		Assert.Equal (t, L.recordTime[0]);
		Assert.InRange (Find ("Train").transform.position.x, Scenes.SizeX - 5, Scenes.SizeX - 3);
		Clean ();
	}

	[Fact]
	public void FocusLossPausesSpaceResumesEscapePausesEscapeAgainQuits ()
	{
		Load (3);
		// With time scale 0 each frame's scaled step is 0, so the timer and the train must not
		// move.
		Run ("wait 0.5", "focus off");
		Assert.Equal (0, Time.timeScale);
		float t = L.time;
		float x = Find ("Train").transform.position.x;
		Run ("wait 0.5");
		Assert.Equal (t, L.time);
		Assert.Equal (x, Find ("Train").transform.position.x);
		// Regaining focus alone does not resume the run; Space does, and the half second then adds
		// 0.5 to the timer.
		Run ("focus on", "press Space", "wait 0.5");
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (t + 0.5f, L.time, 1);
		// The first Escape pauses and the run goes on; the second returns to the menu with time
		// scale 1 and exactly one score report.
		Run ("press Escape");
		Assert.Equal (0, Time.timeScale);
		Assert.Equal (Logic.GameState.Playing, L.GetState ());
		Run ("wait 0.1", "press Escape");
		Assert.Equal (2, Scene);
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (Logic.GameState.Menu, L.GetState ());
		Assert.Equal (1, Count ("Social: ReportScore " + (long)(L.time * 1000) + " LEADERBOARD_ID_1"));
		Clean ();
	}

	[Fact]
	public void PauseButtonTogglesBackButtonLeavesTheRun ()
	{
		Load (3);
		Run ("click Pause");
		Assert.Equal (0, Time.timeScale);
		Run ("click Pause");
		Assert.Equal (1, Time.timeScale);
		UnityEngine.Audio.AudioMixer sounds = Get<Record> ("Record").sounds;
		// Leaving from pause through the back button restores time scale 1 and leaves MasterVolume
		// at -5.
		Run ("click Pause", "click BackButton");
		Assert.Equal (2, Scene);
		Assert.Equal (1, Time.timeScale);
		Assert.True (sounds.GetFloat ("MasterVolume", out float volume) && volume == -5);
		Run ("wait 0.1", "press Return", "wait 3.5");
		Assert.NotEqual (2, Scene);
		Clean ();
	}

	[Fact]
	public void SignInReportsUnlocksStarsAndSocialButtonShowUIsDesktopLinksStoreResetClears ()
	{
		Host.Load (2);
		// Both unlocks set before the first frame are reported exactly once within 0.1 seconds,
		// and the 1_1 achievement is not reported.
		L.unlocked[1, 2] = true;
		L.gameWon = true;
		Run ("wait 0.1");
		Assert.Equal (1, Count ("Social: ReportProgress ACHIEVEMENT_ID_2_2 100"));
		Assert.Equal (1, Count ("Social: ReportProgress ACHIEVEMENT_ID_ALL_GOLDS 100"));
		Assert.DoesNotContain ("ACHIEVEMENT_ID_1_1", Out.ToString ());
		Run ("click Star1", "click Star2");
		Assert.DoesNotContain ("ShowLeaderboardUI", Out.ToString ());
		Run ("click Star0");
		Assert.Equal (1, Count ("Social: ShowLeaderboardUI"));
		// On mobile the social button shows achievements; off mobile it opens the store page
		// instead, so that count stays at 1.
		Run ("mobile on", "click SocialButton");
		Assert.Equal (1, Count ("Social: ShowAchievementsUI"));
		Run ("mobile off", "click SocialButton");
		Assert.Equal (1, Count ("OpenURL https://play.google.com/store/apps/details?id=com.ralreza.mtd"));
		Assert.Equal (1, Count ("Social: ShowAchievementsUI"));
		Run ("click ResetAchievements");
		Assert.False (L.gameWon);
		Assert.True (L.unlocked[0, 0]);
		// Cast flattens the 2D array, so after the reset exactly one flag, [0, 0], may remain
		// true.
		Assert.Equal (1, L.unlocked.Cast<bool> ().Count (u => u));
		Clean ();
	}

	[Fact]
	public void CreditsLinkOpensItsAddress ()
	{
		Load (1);
		Run ("click StudioLink");
		Assert.Equal (1, Count ("OpenURL https://example.com/credits"));
		Clean ();
	}
}
