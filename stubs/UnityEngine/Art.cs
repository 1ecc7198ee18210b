// Stand-in for the engine's art assets (Shader, Material, Mesh, Texture, Sprite): blank objects that keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		private Shader() { }

		public static Shader Find(string name) => new Shader { name = name };
	}

	/// <summary>Keeps the colours and numbers set on it so that code reading them back works; draws nothing.</summary>
	public partial class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		private Material() { }

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}

		public Shader shader { get; set; }

		public Color color
		{
			get => GetColor("_Color");
			set => SetColor("_Color", value);
		}

		public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color value) ? value : Color.white;
		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
		public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float value) ? value : 0f;
	}

	public partial class Mesh : Object
	{
		/// <summary>The mesh's extent in local space; the physics queries use it for mesh colliders.</summary>
		public Bounds bounds { get; set; }
	}

	public partial class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public partial class Texture2D : Texture
	{
		private Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public partial class Sprite : Object
	{
		private Sprite() { }

		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
	}
}
