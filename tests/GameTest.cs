using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Fresh engine per test: the player's scenes registered, the game's statics reset, a fixed seed,
/// Console.Out captured.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter old = Console.Out;
	protected readonly StringWriter Out = new StringWriter ();

	protected GameTest ()
	{
		Host.Clear ();
		Scenes.Generator = "matrix";
		Scenes.Register ();
		SocialPlatforms.session = null;
		Control.frontState = Control.backState = 0;
		UnityEngine.Random.InitState (7);
		Console.SetOut (Out);
	}

	public void Dispose () => Console.SetOut (old);

	/// <summary>Loads scene n and runs one frame (Start, sign-in).</summary>
	protected static void Load (int n)
	{
		Host.Load (n);
		Host.Frame (1 / 60f);
	}

	protected static void Run (params string[] lines)
	{
		foreach (string l in lines)
			Program.Run (l);
	}

	protected static GameObject Find (string name) => Scenes.Find (name);
	protected static T Get<T> (string name) => Find (name).GetComponent<T> ();
	protected static Logic L => GameObject.FindGameObjectWithTag ("Logic").GetComponent<Logic> ();
	protected static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex;

	const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
	protected static object Field (object o, string f) => o.GetType ().GetField (f, Any).GetValue (o);
	protected static void SetField (object o, string f, object v) => o.GetType ().GetField (f, Any).SetValue (o, v);
	protected static object Call (object o, string m, params object[] a) => o.GetType ().GetMethod (m, Any).Invoke (o, a);

	/// <summary>Runs until cond holds or max seconds pass; true if it held.</summary>
	protected static bool Until (Func<bool> cond, float max)
	{
		for (float t = 0; t < max; t += 1 / 60f) {
			if (cond ())
				return true;
			Host.Frame (1 / 60f);
		}
		return cond ();
	}

	protected int Count (string line) => Out.ToString ().Split ('\n').Count (s => s.Trim () == line);

	/// <summary>No script exception and no rejected command.</summary>
	protected void Clean ()
	{
		Assert.Empty (Host.Errors);
		Assert.DoesNotContain ("error:", Out.ToString ());
	}
}
