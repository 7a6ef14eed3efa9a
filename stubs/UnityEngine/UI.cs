// Stand-in for the Unity engine (not Unity's code): UI text and images as plain values, and a button
// whose onClick runs when the host clicks its object.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke()
		{
			foreach (var c in calls.ToArray()) c();
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Graphic : Behaviour
	{
		/// <summary>The object's RectTransform (its Transform becomes one if it is not yet).</summary>
		public RectTransform rectTransform => gameObject.UseRect();
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}
}
