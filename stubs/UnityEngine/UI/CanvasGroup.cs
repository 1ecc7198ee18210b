// Stand-in for the engine's CanvasGroup: alpha, interactable and raycast blocking shared by a UI subtree.
namespace UnityEngine
{
	public sealed partial class CanvasGroup : Behaviour
	{
		[SerializeField]
		private float m_Alpha = 1f;
		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private bool m_BlocksRaycasts = true;
		[SerializeField]
		private bool m_IgnoreParentGroups;

		public float alpha
		{
			get => m_Alpha;
			set => m_Alpha = Mathf.Clamp01(value);
		}

		/// <summary>When false, the Selectables below it are not interactable.</summary>
		public bool interactable
		{
			get => m_Interactable;
			set => m_Interactable = value;
		}

		public bool blocksRaycasts
		{
			get => m_BlocksRaycasts;
			set => m_BlocksRaycasts = value;
		}

		public bool ignoreParentGroups
		{
			get => m_IgnoreParentGroups;
			set => m_IgnoreParentGroups = value;
		}
	}
}
