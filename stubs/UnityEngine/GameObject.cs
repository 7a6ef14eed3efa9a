// Stand-in for the Unity engine (not Unity's code): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool scene, keep, self = true;
		string tagName = "Untagged";

		public int layer;

		/// <summary>A new object in the active scene.</summary>
		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool scene)
		{
			this.name = name;
			this.scene = scene;
			tr = new Transform { go = this };
			comps.Add(tr);
			Engine.all.Add(this);
		}

		public Transform transform => tr;
		public string tag { get => tagName; set { Engine.Retag(this, tagName, value); tagName = value; } }
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (tr.p is null || tr.p.go.activeInHierarchy);

		/// <summary>Awake runs for the parts that become active for the first time.</summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			self = value;
			if (value && !was) Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform)) return UseRect();
			if (componentType == typeof(Transform)) return tr;
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			// A particle system draws through its own renderer, as Unity's ParticleSystemRenderer.
			if (c is ParticleSystem && GetComponent<ParticleSystemRenderer>() == null) Attach(new ParticleSystemRenderer());
			if (c is UI.Graphic) UseRect();
			Engine.Wake(this);
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			Engine.Register(c);
		}

		/// <summary>Swaps the Transform for a RectTransform with the same place in the hierarchy.</summary>
		internal RectTransform UseRect()
		{
			if (tr is RectTransform r) return r;
			r = new RectTransform { go = this };
			tr.MoveTo(r);
			r.anchor = r.localPosition;
			comps[comps.IndexOf(tr)] = r;
			tr.destroyed = true;
			tr = r;
			return r;
		}

		public T GetComponent<T>()
		{
			foreach (var c in comps) if (c is T t) return t;
			return default;
		}

		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (var c in comps) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		/// <summary>This object's and its active descendants' components (inactive objects are left out).</summary>
		public T[] GetComponentsInChildren<T>()
		{
			var l = new List<T>();
			Collect(this, l);
			return l.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> l)
		{
			if (!g.activeInHierarchy) return;
			foreach (var c in g.comps) if (c is T t) l.Add(t);
			foreach (var k in g.tr.kids) Collect(k.go, l);
		}

		public T GetComponentInParent<T>()
		{
			for (var g = this; g is object; g = g.tr.p?.go)
				if (g.activeInHierarchy)
					foreach (var c in g.comps) if (c is T t) return t;
			return default;
		}

		/// <summary>Calls the method of that name (public or not) on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null) => Engine.Send(this, methodName, value);

		/// <summary>SendMessage on this object and on all its active descendants.</summary>
		public void BroadcastMessage(string methodName, object parameter = null)
		{
			Engine.Send(this, methodName, parameter);
			foreach (var k in tr.kids.ToArray()) if (k.go.activeInHierarchy) k.go.BroadcastMessage(methodName, parameter);
		}

		/// <summary>The first active scene object with that name.</summary>
		public static GameObject Find(string name)
		{
			foreach (var g in Engine.all)
				if (g.scene && !g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var g in Engine.Tagged(tag)) if (g.scene && !g.destroyed && g.activeInHierarchy) return g;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			foreach (var g in Engine.Tagged(tag)) if (g.scene && !g.destroyed && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
	}
}
