// Stand-in for the native-plugins' SingletonPattern: one scene object per type, created on first use.
using UnityEngine;

namespace VoxelBusters.DesignPatterns
{
	public class SingletonPattern<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		/// <summary>The scene's object of this type; one is created (and kept across loads) if there is none.</summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				if (instance == null)
				{
					var go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					instance = go.AddComponent<T>();
				}
				return instance;
			}
		}
	}
}
