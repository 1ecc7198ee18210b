// Stand-in for the engine's UI layout groups: their settings only (children are not laid out).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField]
		private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public TextAnchor childAlignment
		{
			get => m_ChildAlignment;
			set => m_ChildAlignment = value;
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField]
		private float m_Spacing;
		[SerializeField]
		private bool m_ChildForceExpandWidth = true;
		[SerializeField]
		private bool m_ChildForceExpandHeight = true;
		[SerializeField]
		private bool m_ChildControlWidth = true;
		[SerializeField]
		private bool m_ChildControlHeight = true;

		public float spacing { get => m_Spacing; set => m_Spacing = value; }
		public bool childForceExpandWidth { get => m_ChildForceExpandWidth; set => m_ChildForceExpandWidth = value; }
		public bool childForceExpandHeight { get => m_ChildForceExpandHeight; set => m_ChildForceExpandHeight = value; }
		public bool childControlWidth { get => m_ChildControlWidth; set => m_ChildControlWidth = value; }
		public bool childControlHeight { get => m_ChildControlHeight; set => m_ChildControlHeight = value; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint
		{
			Flexible,
			FixedColumnCount,
			FixedRowCount
		}

		[SerializeField]
		private Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField]
		private Vector2 m_Spacing;
		[SerializeField]
		private Constraint m_Constraint;
		[SerializeField]
		private int m_ConstraintCount = 2;

		public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
		public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
		public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
		public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = value; }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode
		{
			Unconstrained,
			MinSize,
			PreferredSize
		}

		[SerializeField]
		private FitMode m_HorizontalFit;
		[SerializeField]
		private FitMode m_VerticalFit;

		public FitMode horizontalFit { get => m_HorizontalFit; set => m_HorizontalFit = value; }
		public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }
	}

	/// <summary>Layout is not computed, so there is nothing to rebuild.</summary>
	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}

		public static void MarkLayoutForRebuild(RectTransform rect)
		{
		}
	}
}
