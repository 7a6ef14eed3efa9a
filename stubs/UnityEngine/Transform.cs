// Stand-in for the Unity engine (not Unity's code): Transform and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform p;
		internal readonly List<Transform> kids = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }

		public Vector3 position
		{
			get => p is null ? lp : p.localToWorldMatrix.MultiplyPoint(lp);
			set => lp = p is null ? value : p.worldToLocalMatrix.MultiplyPoint(value);
		}

		public Quaternion rotation
		{
			get => p is null ? lr : p.rotation * lr;
			set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
		}

		/// <summary>The scales of the parents multiplied, rotation left aside.</summary>
		public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);

		public Matrix4x4 localToWorldMatrix => p is null ? Matrix4x4.TRS(lp, lr, ls) : p.localToWorldMatrix * Matrix4x4.TRS(lp, lr, ls);
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		/// <summary>Setting it keeps the world position, rotation and scale.</summary>
		public Transform parent { get => p; set => SetParent(value, true); }
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent is object && parent.destroyed) parent = null;
			for (var t = parent; t is object; t = t.p) if (ReferenceEquals(t, this)) return;
			bool was = go.scene && go.activeInHierarchy;
			Vector3 wp = position, wsc = lossyScale;
			Quaternion wr = rotation;
			p?.kids.Remove(this);
			p = null;
			if (parent is object) Link(parent);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 s = p is null ? Vector3.one : p.lossyScale;
				ls = new Vector3(s.x != 0 ? wsc.x / s.x : ls.x, s.y != 0 ? wsc.y / s.y : ls.y, s.z != 0 ? wsc.z / s.z : ls.z);
			}
			if (!was) Engine.Wake(go);
		}

		/// <summary>Hangs this under parent; the object takes the parent's side (scene or prefab).</summary>
		internal void Link(Transform parent)
		{
			p = parent;
			parent.kids.Add(this);
			if (parent.go.scene != go.scene) Engine.SetScene(go, parent.go.scene);
		}

		internal void MoveTo(Transform r)
		{
			r.lp = lp; r.lr = lr; r.ls = ls; r.p = p;
			if (p is object) p.kids[p.kids.IndexOf(this)] = r;
			foreach (var k in kids) k.p = r;
			r.kids.AddRange(kids);
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>No rects are laid out: the anchor is where the object stood when it became a UI
		/// object, and anchoredPosition is the offset from there, so setting it moves the object.</summary>
		internal Vector3 anchor;
		public Vector2 anchoredPosition
		{
			get => localPosition - anchor;
			set => localPosition = new Vector3(anchor.x + value.x, anchor.y + value.y, localPosition.z);
		}
	}
}
