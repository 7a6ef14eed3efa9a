// Stand-in for the Unity engine (not Unity's code): camera, renderers, materials, textures, sprites,
// particle systems and animators, as plain values (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor;

		/// <summary>The enabled camera on the first active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (var g in Engine.Tagged("MainCamera"))
					if (g.scene && !g.destroyed && g.activeInHierarchy)
					{
						var c = g.GetComponent<Camera>();
						if (c is object && c.enabled) return c;
					}
				return null;
			}
		}

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		/// <summary>Orthographic: pixels to world units around the camera's position (rotation ignored).</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float aspect = (float)pixelWidth / pixelHeight;
			return new Vector3(c.x + (position.x / pixelWidth - 0.5f) * 2 * orthographicSize * aspect,
				c.y + (position.y / pixelHeight - 0.5f) * 2 * orthographicSize, c.z + position.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		Material shared;
		bool own;

		public Material sharedMaterial
		{
			get => shared ??= new Material();
		}

		/// <summary>This renderer's own material: a copy of the shared one, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!own) { shared = new Material(sharedMaterial); own = true; }
				return shared;
			}
		}

		internal override void Copied() => own = false;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5;
	}

	/// <summary>Added with every ParticleSystem.</summary>
	public class ParticleSystemRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

		internal Material() => name = "Material";
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			vectors = new Dictionary<string, Vector4>(source.vectors);
		}

		public void SetVector(string name, Vector4 value) => vectors[name] = value;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>Blank placeholder art: every pixel is Color32(0, 0, 0, 0).</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Color32[] GetPixels32() => new Color32[width * height];
	}

	/// <summary>Blank placeholder art.</summary>
	public class Sprite : Object
	{
		public static Sprite Create() => new Sprite();
	}

	/// <summary>Keeps the parameters it is given; plays nothing.</summary>
	public class Animator : Behaviour
	{
		Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetInteger(string name, int value) => values[name] = value;
		public void SetBool(string name, bool value) => values[name] = value;
		public void SetTrigger(string name) => values[name] = true;

		internal override void Copied() => values = new Dictionary<string, object>(values);
	}
}
