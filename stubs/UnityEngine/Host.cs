// Stand-in for the Unity engine (not Unity's code): the host's handle on the engine (scenes, frames,
// mouse, prefabs) and the engine's bookkeeping (objects, messages, Awake/Start, destroys).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Scenes in build order: the index is the order of AddScene.</summary>
		public static void AddScene(string name, Action build) => Engine.scenes.Add((name, build));
		/// <summary>Forgets scenes, objects, prefabs, input, time and the other static state.</summary>
		public static void Clear() => Engine.Clear();
		/// <summary>Loads scene index now (as LoadScene does at the end of a frame).</summary>
		public static void Load(int index) => Engine.Load(index);
		public static void Frame(float dt) => Engine.Frame(dt);
		/// <summary>Frames of 1/60 s until seconds have passed.</summary>
		public static void Run(float seconds)
		{
			for (double t = 0; t < seconds - 1e-6; t += 1 / 60.0) Frame(1 / 60f);
		}

		/// <summary>A root object outside any scene; objects parented under it become prefab parts.</summary>
		public static GameObject Prefab(string name) => new GameObject(name, false);

		/// <summary>Mouse button 0 goes down on g (null: on nothing); the next Frame sends OnMouseDown.</summary>
		public static void MouseDown(GameObject g)
		{
			Engine.pressed = g;
			Input.SetButton(0, true);
		}
		public static void MouseUp() => Input.SetButton(0, false);
		/// <summary>The pointer is over g (null: over nothing); the next Frame sends OnMouseExit/OnMouseEnter.</summary>
		public static void Hover(GameObject g) => Engine.hoverNext = g;
		public static void Focus(bool focus)
		{
			foreach (var g in Objects) if (g.activeInHierarchy) Engine.Send(g, "OnApplicationFocus", focus);
		}

		/// <summary>Every live scene object, in creation order (a snapshot).</summary>
		public static IEnumerable<GameObject> Objects => Engine.all.Where(g => g.scene && !g.destroyed).ToArray();
		/// <summary>Exceptions thrown by scripts; each is also printed to Console.Error and the frame goes on.</summary>
		public static List<Exception> Errors => Engine.errors;
	}

	static class Engine
	{
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<Exception> errors = new List<Exception>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
		internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		internal static readonly List<Joint2D> joints = new List<Joint2D>();
		internal static readonly List<AudioSource> sources = new List<AudioSource>();
		static readonly Dictionary<string, List<GameObject>> tagged = new Dictionary<string, List<GameObject>>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string), (MethodInfo m, Type arg)> methods = new Dictionary<(Type, string), (MethodInfo, Type)>();
		internal static int active = -1, pendingLoad = -1;
		internal static bool building;
		internal static GameObject pressed, hoverNext;
		static GameObject hoverNow, dragged;
		static double fixedTime;
		static bool dirty;

		internal static void Report(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		internal static void Register(Component c)
		{
			switch (c)
			{
				case MonoBehaviour m: behaviours.Add(m); break;
				case Rigidbody2D b: bodies.Add(b); break;
				case Collider2D k: colliders.Add(k); break;
				case Joint2D j: joints.Add(j); break;
				case AudioSource a: sources.Add(a); break;
			}
		}

		internal static List<GameObject> Tagged(string tag) => tagged.TryGetValue(tag, out var l) ? l : new List<GameObject>();

		internal static void Retag(GameObject g, string from, string to)
		{
			if (tagged.TryGetValue(from, out var l)) l.Remove(g);
			if (to == "Untagged") return;
			if (!tagged.TryGetValue(to, out l)) tagged[to] = l = new List<GameObject>();
			int i = l.Count;
			while (i > 0 && l[i - 1].id > g.id) i--;
			l.Insert(i, g);
		}

		internal static void SetScene(GameObject g, bool scene)
		{
			g.scene = scene;
			foreach (var k in g.tr.kids) SetScene(k.go, scene);
		}

		// ---- messages ----

		static (MethodInfo m, Type arg) Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var r)) return r;
			for (var b = t; r.m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (var m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethod) continue;
					var ps = m.GetParameters();
					if (ps.Length > 1) continue;
					r = (m, ps.Length == 1 ? ps[0].ParameterType : null);
					break;
				}
			return methods[(t, name)] = r;
		}

		/// <summary>Calls the script method name on c, if it has one; exceptions are reported, not thrown.</summary>
		internal static void Call(MonoBehaviour c, string name, object arg = null)
		{
			var (m, type) = Method(c.GetType(), name);
			if (m == null) return;
			try
			{
				if (type != null && arg == null && type.IsValueType) arg = Activator.CreateInstance(type);
				m.Invoke(c, type == null ? null : new[] { arg });
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
		}

		internal static void Send(GameObject g, string name, object arg = null)
		{
			foreach (var c in g.comps.ToArray())
				if (c is MonoBehaviour m && !m.destroyed) Call(m, name, arg);
		}

		// ---- life cycle ----

		/// <summary>Awake for the inactive-until-now parts of g's hierarchy, unless a scene is being built.</summary>
		internal static void Wake(GameObject g)
		{
			if (building || !g.scene || g.destroyed || !g.activeInHierarchy) return;
			WakeOne(g);
			foreach (var k in g.tr.kids.ToArray()) if (k.go.self) Wake(k.go);
		}

		static void WakeOne(GameObject g)
		{
			foreach (var c in g.comps.ToArray())
			{
				if (!g.scene || g.destroyed || !g.activeInHierarchy) return;
				if (c.awoken || c.destroyed || !ReferenceEquals(c.go, g)) continue;
				c.awoken = true;
				if (c is MonoBehaviour m)
				{
					unstarted.Add(m);
					Call(m, "Awake");
				}
			}
		}

		static void RunStarts()
		{
			bool again = true;
			while (again && unstarted.Count > 0)
			{
				again = false;
				foreach (var m in unstarted.ToArray())
					if (!m.started && !m.destroyed && m.enabled && m.go.scene && m.go.activeInHierarchy)
					{
						m.started = again = true;
						Call(m, "Start");
					}
				unstarted.RemoveAll(m => m.started || m.destroyed);
			}
		}

		static void Pass(string name)
		{
			foreach (var m in behaviours.ToArray())
				if (m.started && !m.destroyed && m.enabled && m.go.scene && m.go.activeInHierarchy) Call(m, name);
		}

		// ---- destroys ----

		internal static void DestroyLater(Object o)
		{
			if (!(o is null) && !o.destroyed) doomed.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			dirty = true;
			if (o is GameObject g)
			{
				var list = new List<GameObject>();
				Subtree(g, list);
				foreach (var x in list)
					foreach (var c in x.comps.ToArray())
						if (c.awoken && !c.destroyed && c is MonoBehaviour m) Call(m, "OnDestroy");
				foreach (var x in list)
				{
					x.destroyed = true;
					foreach (var c in x.comps) c.destroyed = true;
					if (tagged.TryGetValue(x.tag, out var l)) l.Remove(x);
				}
				g.tr.p?.kids.Remove(g.tr);
				g.tr.p = null;
			}
			else if (o is Component c)
			{
				// Destroying a Transform silently does nothing here; Unity also refuses it, but
				// logs an error.
				if (c is Transform) return;
				if (c.awoken && c is MonoBehaviour m) Call(m, "OnDestroy");
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Subtree(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (var k in g.tr.kids) Subtree(k.go, list);
		}

		static void Flush()
		{
			while (doomed.Count > 0)
			{
				var a = doomed.ToArray();
				doomed.Clear();
				foreach (var o in a) DestroyNow(o);
			}
		}

		static void Compact()
		{
			if (!dirty) return;
			dirty = false;
			all.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(c => c.destroyed);
			bodies.RemoveAll(c => c.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			joints.RemoveAll(c => c.destroyed);
			sources.RemoveAll(c => c.destroyed);
		}

		// ---- scenes ----

		internal static Scene SceneAt(int i) => i >= 0 && i < scenes.Count
			? new Scene { buildIndex = i, name = scenes[i].name }
			: new Scene { buildIndex = -1, name = "" };

		internal static void Load(int index)
		{
			if (index < 0 || index >= scenes.Count) throw new ArgumentOutOfRangeException(nameof(index), "no scene " + index);
			Flush();
			foreach (var g in all.ToArray())
				if (g.scene && !g.destroyed && g.tr.p is null && !g.keep) DestroyNow(g);
			Flush();
			Compact();
			active = index;
			int mark = Object.counter;
			building = true;
			try { scenes[index].build(); }
			finally { building = false; }
			// Awake in creation order; what an Awake creates wakes at once.
			foreach (var g in all.ToArray())
				if (g.id > mark && g.scene && !g.destroyed && g.activeInHierarchy) WakeOne(g);
			SceneManager.Raise(SceneAt(index));
		}

		// ---- frame ----

		internal static void Frame(float dt)
		{
			Time.Begin(dt);
			Input.Begin();
			RunStarts();
			Mouse();
			if (Time.timeScale > 0)
			{
				fixedTime += Time.deltaTime;
				while (fixedTime >= Time.fixedDeltaTime - 1e-6)
				{
					fixedTime -= Time.fixedDeltaTime;
					RunStarts();
					Time.inFixed = true;
					Pass("FixedUpdate");
					Sim.Step(Time.fixedDeltaTime);
					Time.inFixed = false;
				}
			}
			RunStarts();
			Pass("Update");
			Pass("LateUpdate");
			foreach (var s in sources.ToArray())
				if (!s.destroyed && s.go.scene) s.Advance(Time.deltaTime);
			Flush();
			Compact();
			if (pendingLoad >= 0)
			{
				int i = pendingLoad;
				pendingLoad = -1;
				Load(i);
			}
		}

		static void Mouse()
		{
			if (!ReferenceEquals(hoverNext, hoverNow))
			{
				var old = hoverNow;
				hoverNow = hoverNext;
				MouseSend(old, "OnMouseExit");
				MouseSend(hoverNow, "OnMouseEnter");
			}
			if (Input.GetMouseButtonDown(0))
			{
				// OnMouseDown, and then OnMouseDrag and OnMouseUp, go to the object named in
				// Host.MouseDown, whether or not it has a collider or lies under
				// Input.mousePosition. Unity instead picks the collider under the pointer.
				dragged = pressed;
				MouseSend(dragged, "OnMouseDown");
			}
			else if (Input.GetMouseButton(0)) MouseSend(dragged, "OnMouseDrag");
			if (Input.GetMouseButtonUp(0))
			{
				MouseSend(dragged, "OnMouseUp");
				// A UI button is clicked when the button goes up on it.
				var button = dragged ? dragged.GetComponent<UI.Button>() : null;
				if (button && button.enabled && dragged.activeInHierarchy)
					try { button.onClick.Invoke(); } catch (Exception e) { Report(e); }
				dragged = null;
			}
		}

		static void MouseSend(GameObject g, string name)
		{
			if (g && g.scene && g.activeInHierarchy) Send(g, name);
		}

		internal static void Clear()
		{
			foreach (var g in all)
			{
				g.destroyed = true;
				foreach (var c in g.comps) c.destroyed = true;
			}
			scenes.Clear(); all.Clear(); errors.Clear(); behaviours.Clear(); unstarted.Clear(); bodies.Clear();
			colliders.Clear(); joints.Clear(); sources.Clear(); tagged.Clear(); doomed.Clear();
			active = pendingLoad = -1;
			building = dirty = false;
			pressed = hoverNext = hoverNow = dragged = null;
			fixedTime = 0;
			Time.Reset();
			Input.Reset();
			Sim.Reset();
			Social.Reset();
			SceneManager.Reset();
			// The screen size is fixed at 1920 by 1080 until something sets it, whereas Unity
			// reports the real display.
			Screen.width = 1920;
			Screen.height = 1080;
			Application.isMobilePlatform = Application.isEditor = false;
		}
	}
}
