// Stand-in for the Unity engine (not Unity's code): Object, Component, Behaviour, MonoBehaviour and
// the copying done by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal static int counter;
		internal int id = ++counter;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get => objName; set => objName = value; }

		// A destroyed object equals null and converts to false, as in Unity.
		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ob ? this == ob : o is null && destroyed;
		public override int GetHashCode() => id;

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, position, rotation);

		/// <summary>The first active scene object's component of type T.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var g in Engine.all)
				if (g.scene && !g.destroyed && g.activeInHierarchy && g.GetComponent<T>() is T c) return c;
			return null;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) => Engine.DestroyLater(obj);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		/// <summary>Keeps the root of the object's hierarchy across scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			if (g is null) return;
			while (g.tr.p is object) g = g.tr.p.go;
			g.keep = true;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject => go;
		public Transform transform => go.tr;
		/// <summary>
		/// Read-only here; Unity's Component.tag also has a setter.
		/// </summary>
		public string tag { get => go.tag; }
		public override string name { get => go.name; set => go.name = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
		public void BroadcastMessage(string methodName, object parameter = null) => go.BroadcastMessage(methodName, parameter);

		/// <summary>Called on a copy made by Instantiate once its fields are set.</summary>
		internal virtual void Copied() { }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain flag: changing it calls no OnEnable or OnDisable, though Unity does so on active
		/// objects.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	/// <summary>
	/// Instantiate: copies a hierarchy; fields that point into the original hierarchy are pointed at
	/// the copy (arrays and lists too); [Serializable] classes of the game are copied as well.
	/// </summary>
	static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src is null)
			{
				var o = (Object)memberwise.Invoke(original, null);
				o.id = ++Object.counter;
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			GameObject root = CopyTree(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			root.tr.localPosition = pos ?? src.tr.position;
			root.tr.localRotation = rot ?? src.tr.rotation;
			foreach (var (from, to) in pairs)
			{
				// Copies every instance field declared below Component, private and non-serialized
				// ones included, where Unity's Instantiate copies only serialized fields.
				for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var f in Fields(t)) f.SetValue(to, Remap(f.GetValue(from), map));
				if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			}
			foreach (var (_, to) in pairs) to.Copied();
			Engine.Wake(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(src.name, true) { layer = src.layer };
			g.tag = src.tag;
			g.self = src.self;
			map[src] = g;
			Transform t = g.tr;
			if (src.tr is RectTransform rs) { var rt = g.UseRect(); rt.anchor = rs.anchor; t = rt; }
			t.localPosition = src.tr.localPosition;
			t.localRotation = src.tr.localRotation;
			t.localScale = src.tr.localScale;
			if (parent is object) t.Link(parent);
			map[src.tr] = t;
			foreach (var c in src.comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (var k in src.tr.kids) CopyTree(k.go, t, map, pairs);
			return g;
		}

		static FieldInfo[] Fields(Type t)
		{
			if (!fields.TryGetValue(t, out var f)) fields[t] = f = t.GetFields(Flags);
			return f;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			switch (v)
			{
				case null: return null;
				case string _: return v;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case Array a:
					if (a.Rank != 1) return a.Clone();
					var c = (Array)a.Clone();
					if (!a.GetType().GetElementType().IsValueType)
						for (int i = 0; i < c.Length; i++) c.SetValue(Remap(a.GetValue(i), map), i);
					return c;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) l.Add(Remap(e, map));
				return l;
			}
#pragma warning disable SYSLIB0050 // the [Serializable] flag is what marks a copied class
			if (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System"))
#pragma warning restore SYSLIB0050
			{
				if (map.TryGetValue(v, out var done)) return done;
				object copy = memberwise.Invoke(v, null);
				map[v] = copy;
				for (; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in Fields(t)) f.SetValue(copy, Remap(f.GetValue(v), map));
				return copy;
			}
			return v;
		}
	}
}
