using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game state kept across scenes: the chosen level, the run's time and world, records and
/// unlocks. Scenes in build order: 0 splash, 1 credits, 2 menu, 3 game, 4 intro.
/// </summary>
public class Logic : MonoBehaviour {

	public enum GameState { Menu, MenuLocked, Playing, Lost }

	[System.Serializable]
	public class Prefs
	{
		public bool guiOn = true;
	}

	public int world;
	/// <summary>
	/// Seconds of the run.
	/// </summary>
	public float time;
	public float[] recordTime = new float[3];
	public bool gameWon;
	/// <summary>
	/// [train, world] reached.
	/// </summary>
	public bool[,] unlocked = new bool[3, 4];
	public Prefs prefs = new Prefs ();

	/// <summary>
	/// Front and back cars of the run.
	/// </summary>
	public GameObject f, b;

	public AudioSource cameraAudio;
	public AudioSource explosionAudio;
	public AudioSource changeRailAudio;

	/// <summary>
	/// Seconds spent in a world before the run moves on to the next.
	/// </summary>
	public float worldTime = 60f;

	GameState state = GameState.Menu;
	int mode;
	float deadTime;
	float worldTimer;
	bool lastWorldDone;
	float groove;

	LevelSelect select = new LevelSelect ();
	bool introSeen;
	bool loading;
	bool connected;

	void Awake () {
		unlocked[0, 0] = true;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy () {
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	void OnSceneLoaded (Scene scene, LoadSceneMode loadMode) {
		loading = false;
		if (scene.buildIndex == 3) {
			introSeen = true;
			time = 0;
			deadTime = 0;
			worldTimer = 0;
			lastWorldDone = false;
			world = select.world;
			mode = select.train;
			foreach (GameObject p in GameObject.FindGameObjectsWithTag ("Player")) {
				if (p.GetComponent<Movement> ().front)
					f = p;
				else
					b = p;
			}
			state = GameState.Playing;
		} else {
			if (scene.buildIndex == 4)
				introSeen = true;
			state = GameState.Menu;
		}
	}

	void Update () {
		// SocialPlatforms makes its session in its own Start, so signing in waits for this frame.
		if (!connected) {
			connected = true;
			GetComponent<SocialPlatforms> ().Connect ();
		}

		if (state == GameState.Playing) {
			time += Time.deltaTime;
			worldTimer += Time.deltaTime;
			if (worldTimer >= worldTime) {
				if (world < 3) {
					world++;
					GameObject.FindGameObjectWithTag ("Background").SendMessage ("GenerateTransition", world);
					unlocked[mode, world] = true;
					GetComponent<SocialPlatforms> ().UnlockAchievement (mode, world, 100);
					worldTimer = 0;
				} else if (!lastWorldDone) {
					lastWorldDone = true;
					if (mode < 2) {
						unlocked[mode + 1, 0] = true;
						GetComponent<SocialPlatforms> ().UnlockAchievement (mode + 1, 0, 100);
					} else {
						gameWon = true;
						GetComponent<SocialPlatforms> ().UnlockAchievement (0, 0, 100);
					}
				}
			}
		} else if (state == GameState.Lost && SceneManager.GetActiveScene ().buildIndex == 3) {
			if (Input.GetKeyDown (KeyCode.Space) ||
			    (Application.isMobilePlatform && Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began))
				StartLevel (select.world, select.train);
		}
	}

	public GameState GetState () {
		return state;
	}

	public void SetState (GameState s) {
		state = s;
	}

	/// <summary>
	/// The train of the run: 0 cart, 1 steam, 2 high speed.
	/// </summary>
	public int GetMode () {
		return mode;
	}

	/// <summary>
	/// Calls while a load started here is pending are ignored, so the first one wins.
	/// </summary>
	public void LoadScene (int i) {
		if (loading)
			return;
		loading = true;
		SceneManager.LoadScene (i);
	}

	public void StartLevel (int world, int train) {
		if (loading)
			return;
		select.world = world;
		select.train = train;
		// The game scene's Awake calls read these before the run is reset.
		this.world = world;
		mode = train;
		LoadScene (introSeen ? 3 : 4);
	}

	public void SkipIntro () {
		LoadScene (3);
	}

	public void NotSpippedIntro () {
		LoadScene (3);
	}

	/// <summary>
	/// Minutes played.
	/// </summary>
	public float GetTimeFactor () {
		return time / 60f;
	}

	public float GetSpeedFactor () {
		return 1 + GetTimeFactor () / 4;
	}

	/// <summary>
	/// Time.time at the loss, 0 while alive.
	/// </summary>
	public float GetDeadTime () {
		return deadTime;
	}

	/// <summary>
	/// A 0 to 1 pulse on the beat of the music, falling off after each beat.
	/// </summary>
	public float GetMusicGroove (float deltaTime) {
		float target = 0;
		if (cameraAudio && cameraAudio.isPlaying) {
			float bpm = mode == 0 ? 100 : (mode == 1 ? 120 : 140);
			if (cameraAudio.clip == cameraAudio.GetComponent<SoundHolder> ().music160)
				bpm = 160;
			float phase = cameraAudio.time * bpm / 60f;
			phase -= Mathf.Floor (phase);
			target = (1 - phase) * (1 - phase);
		}
		groove = Mathf.Lerp (groove, target, deltaTime * 10);
		return groove;
	}

	public void Lose () {
		if (state != GameState.Playing)
			return;
		state = GameState.Lost;
		deadTime = Time.time;
		if (time > recordTime[mode])
			recordTime[mode] = time;
		GetComponent<SocialPlatforms> ().BestScore (mode, time);
		SoundHolder sound = Camera.main.GetComponent<SoundHolder> ();
		if (sound)
			sound.Lose ();
	}

	public void PlayChangeRailSound () {
		changeRailAudio.Play ();
	}

	public void DebugResetAchievements () {
		System.Array.Clear (unlocked, 0, unlocked.Length);
		unlocked[0, 0] = true;
		gameWon = false;
	}
}
