// Stand-in for the engine's LayerMask and the project's layer names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public partial struct LayerMask
	{
		[SerializeField] private int m_Mask;

		/// <summary>The project's layers: the engine's built-in ones and the game's own.</summary>
		private static readonly Dictionary<int, string> layerNames = new Dictionary<int, string>
		{
			{ 0, "Default" },
			{ 1, "TransparentFX" },
			{ 2, "Ignore Raycast" },
			{ 4, "Water" },
			{ 5, "UI" },
			{ 8, "Vehicles" },
			{ 9, "Wheels" },
			{ 10, "Rail" },
			{ 11, "ExcludeFromPostProcess" }
		};

		public int value
		{
			get => m_Mask;
			set => m_Mask = value;
		}

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		/// <summary>
		/// Reads only the fixed table above, not project settings; an unlisted name gives -1, as in
		/// Unity.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> pair in layerNames)
			{
				if (pair.Value == layerName)
				{
					return pair.Key;
				}
			}
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string layerName in layerNames)
			{
				int layer = NameToLayer(layerName);
				if (layer >= 0)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
