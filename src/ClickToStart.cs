/*
 * Starts a run from the menu in three stages tracked by state: a click or Return locks the menu
 * and sends both players to the train, then the script waits until neither is moving and sets the
 * selected train rolling right, and two seconds later it passes the chosen world and train to
 * Logic.StartLevel.
 */
using UnityEngine;

public class ClickToStart : MonoBehaviour {

	Logic l;
	public MenuBackground worlds;
	public MenuRails trains;

	int state = 0;
	MoveToPoint [] players;
	float time = 0.0f;
	float startTime = 2.0f;


	// Use this for initialization
	void Start () {
		l = GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
		players = new MoveToPoint[2];
		GameObject [] aux = GameObject.FindGameObjectsWithTag("Player");
		// Expects at least two objects tagged Player; with fewer, this loop throws.
		for (int i = 0; i < 2; ++i) {
			players[i] = aux[i].GetComponent<MoveToPoint>();
		}
	}

	
	void OnMouseDown () {
		if (state == 0) {
			state = 1;
			GetComponent<Renderer>().enabled = false;
			for (int i = 0; i < players.Length; ++i) {
				players[i].SetState(MoveToPoint.PlayerMenuState.train);
			}
			l.SetState(Logic.GameState.MenuLocked);
		}
	}

	void Update () {
		switch (state) {
		
		case 0:
			if (Input.GetKeyDown(KeyCode.Return)) OnMouseDown();
			break;

		case 1:
			int stopped = 0;
			for (int i = 0; i < players.Length; ++i) {
				if (!players[i].moving) ++stopped;
			}
			if (stopped == 2) {
				StartGame();
				state = 2;
			}
			break;

		case 2:
			time += Time.deltaTime;
			if (time > startTime) {
				l.StartLevel(worlds.world, trains.train);
			}
			break;
		}
	}

	void StartGame() {
		GameObject train;

		switch (trains.train) {
		case 0:
			train = GameObject.Find("cart");
			break;

		case 1:
			train = GameObject.Find("steam");
			break;

		case 2:
			train = GameObject.Find("high_speed");
			break;

		// Any train index other than 0, 1 or 2 falls back to the cart.
		default:
			train = GameObject.Find("cart");
			break;
		}
		// Detaching lets the added Rigidbody2D move the train on its own, at 5 units per second to
		// the right with no gravity or drag to slow it.
		train.transform.parent = null; 

		train.AddComponent<Rigidbody2D>();
		train.GetComponent<Rigidbody2D>().gravityScale = 0;
		train.GetComponent<Rigidbody2D>().drag = 0;

		train.GetComponent<Rigidbody2D>().velocity = new Vector2(5.0f,0);
	}
}
