// Stand-in for the Unity engine (not Unity's code): UI text and images as plain values.
namespace UnityEngine.UI
{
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
