// Stand-in for the engine's renderers, mesh filters, lights and projectors: they hold their settings and draw nothing.
using System;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		[SerializeField] private Material[] m_Materials = new Material[0];
		[NonSerialized] private bool ownsMaterials;

		public bool enabled { get; set; } = true;

		/// <summary>The shared materials; <see cref="material"/> and <see cref="materials"/> give this renderer's own copies.</summary>
		public Material[] sharedMaterials
		{
			get => (Material[])m_Materials.Clone();
			set
			{
				m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
				ownsMaterials = false;
			}
		}

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set => SetFirst(value);
		}

		public Material[] materials
		{
			get
			{
				MakeOwnCopies();
				return (Material[])m_Materials.Clone();
			}
			set => sharedMaterials = value;
		}

		public Material material
		{
			get
			{
				MakeOwnCopies();
				return sharedMaterial;
			}
			set => SetFirst(value);
		}

		/// <summary>World-space box around the mesh of this object's MeshFilter (a point at the position without one).</summary>
		public Bounds bounds
		{
			get
			{
				Mesh mesh = LocalMesh;
				return mesh != null ? Bounds.FromLocal(transform, mesh.bounds.center, mesh.bounds.size) : new Bounds(transform.position, Vector3.zero);
			}
		}

		internal virtual Mesh LocalMesh => GetComponent<MeshFilter>()?.sharedMesh;

		private void SetFirst(Material value)
		{
			if (m_Materials.Length == 0)
			{
				m_Materials = new Material[1];
			}
			m_Materials[0] = value;
			ownsMaterials = false;
		}

		/// <summary>As the engine does on first use of material(s): this renderer gets its own copies (a blank one if it had none).</summary>
		private void MakeOwnCopies()
		{
			if (ownsMaterials)
			{
				return;
			}
			if (m_Materials.Length == 0)
			{
				m_Materials = new Material[] { new Material((Shader)null) { name = "Default-Material" } };
			}
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (m_Materials[i] != null)
				{
					m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
				}
			}
			ownsMaterials = true;
		}
	}

	public partial class MeshRenderer : Renderer
	{
	}

	public partial class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		internal override Mesh LocalMesh => sharedMesh;
	}

	public partial class TrailRenderer : Renderer
	{
		/// <summary>How long the trail's points live, in seconds.</summary>
		public float time { get; set; } = 5f;

		public void Clear() { }
	}

	/// <summary>Holds a mesh; <see cref="mesh"/> is the same mesh as <see cref="sharedMesh"/> here (no per-object copy).</summary>
	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get => sharedMesh;
			set => sharedMesh = value;
		}
	}

	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2
	}

	public partial class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public partial class Projector : Behaviour
	{
		public Material material { get; set; }
	}
}
