/*
 * Each line of standard input becomes calls on Host, Input and Scenes, and every command acts on
 * the same static engine state. Main must register the scenes and build scene 0 before the first
 * command runs. Commands that need both a down and an up, such as press and click, take two frames
 * so that each change is seen in a frame of its own. The parsing helpers throw ArgumentException,
 * and Run prints that as an error line.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Stands in for the Unity player: registers the scenes, starts at scene 0 and runs the commands read
/// from standard input, one a line, in frames of 1/60 s.
/// </summary>
public static class Program
{
	/// <summary>
	/// The length of one frame. Press and click each use two of these, so they advance time by 1/30
	/// s.
	/// </summary>
	const float Dt = 1 / 60f;

	public static void Main ()
	{
		Scenes.Register ();
		Host.Load (0);
		string line;
		// The loop ends at end of input, when ReadLine gives null, just as it does on quit.
		while ((line = Console.ReadLine ()) != null && Run (line)) {
		}
	}

	/// <summary>
	/// Runs one command; false once it is quit. Errors are printed, and the session goes on.
	/// </summary>
	public static bool Run (string line)
	{
		// The line splits into at most two parts, so the arguments keep their inner spaces: "mouse
		// 3.5 2" gives "mouse" and "3.5 2".
		string[] w = line.Trim ().Split (new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith ("#"))
			return true;
		string arg = w.Length > 1 ? w[1].Trim () : "";
		try {
			switch (w[0]) {
			case "wait":
				// The argument is in seconds, not frames. Host.Run steps 1/60 s at a time, so
				// "wait 0.5" runs 30 frames before the status line is printed.
				Host.Run (Num (arg, 0));
				Console.WriteLine (Scenes.Status ());
				break;
			case "key":
			case "release":
				// The key stays in the given state through all later frames until the opposite
				// command is run.
				Input.SetKey (Key (arg), w[0] == "key");
				break;
			case "press":
				KeyCode k = Key (arg);
				Input.SetKey (k, true);
				Host.Frame (Dt);
				Input.SetKey (k, false);
				Host.Frame (Dt);
				break;
			case "click":
				Host.MouseDown (Need (arg));
				Host.Frame (Dt);
				Host.MouseUp ();
				Host.Frame (Dt);
				break;
			case "down":
				Host.MouseDown (Need (arg));
				break;
			case "up":
				Host.MouseUp ();
				break;
			case "mouse":
				Input.SetMousePosition (new Vector3 (Num (arg, 0), Num (arg, 1), 0));
				break;
			case "touch":
				Input.SetTouch (new Vector2 (Num (arg, 0), Num (arg, 1)));
				break;
			case "untouch":
				Input.EndTouch ();
				break;
			case "hover":
				// A bare "hover" moves the pointer off every object.
				Host.Hover (arg.Length == 0 ? null : Need (arg));
				break;
			case "mobile":
				Application.isMobilePlatform = On (arg);
				break;
			case "focus":
				Host.Focus (On (arg));
				break;
			case "load":
				// The cast truncates, so "load 2.9" loads scene 2. An index with no scene throws
				// inside Host.Load and is printed here as an error.
				Host.Load ((int)Num (arg, 0));
				break;
			case "seed":
				UnityEngine.Random.InitState ((int)Num (arg, 0));
				break;
			case "generator":
				if (arg != "matrix" && arg != "progressive" && arg != "classic")
					throw new ArgumentException ("generator is matrix, progressive or classic");
				Scenes.Generator = arg;
				break;
			case "show":
				Console.Write (Scenes.Show (Need (arg)));
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine ("error: unknown command " + w[0]);
				break;
			}
		} catch (Exception e) {
			// Failures from any command, and from the helpers below, end up here, so one bad line
			// never ends the session.
			Console.WriteLine ("error: " + e.Message);
		}
		return true;
	}

	static float Num (string arg, int i)
	{
		// The argument is split again on each call, and i picks a word: for "3 4", i = 1 gives 4.
		// The invariant culture makes "1.5" parse the same in every locale.
		string[] a = arg.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float f;
		if (i >= a.Length || !float.TryParse (a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			throw new ArgumentException ("a number is missing");
		return f;
	}

	static KeyCode Key (string name)
	{
		// Matching ignores case, so "space" and "Space" give the same key. Enum.Parse also accepts
		// a numeric string, and it throws ArgumentException for an unknown name.
		return (KeyCode)Enum.Parse (typeof (KeyCode), name, true);
	}

	static bool On (string arg)
	{
		// Only the exact lower-case words are accepted.
		if (arg != "on" && arg != "off")
			throw new ArgumentException ("on or off");
		return arg == "on";
	}

	static GameObject Need (string name)
	{
		// Scenes.Find also reaches inactive scene objects, so those can be clicked or shown too.
		GameObject g = Scenes.Find (name);
		if (g == null)
			throw new ArgumentException ("no object " + name);
		return g;
	}
}
