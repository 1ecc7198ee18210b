using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// Pages the horizontal ScrollRect beside it one screen at a time: each child of the content is a page.
	/// A page change glides the content to that page (or jumps there) and is reported with the page's index;
	/// a drag that ends between pages snaps to the nearest one.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollSnap : MonoBehaviour, IEndDragHandler
	{
		public event Action<int> onPageChange;

		[SerializeField]
		private float snapSpeed = 10f;

		private ScrollRect scrollRect;
		private int currentPage;
		private bool snapping;
		private float targetPosition;

		private int PageCount
		{
			get { return scrollRect.content.childCount; }
		}

		/// <summary>Finds the scroll view and shows the first page.</summary>
		public void Initialize()
		{
			scrollRect = GetComponent<ScrollRect>();
			ChangePage(0, false);
		}

		public void NextScreen()
		{
			ChangePage(currentPage + 1, true);
		}

		public void PreviousScreen()
		{
			ChangePage(currentPage - 1, true);
		}

		/// <summary>Moves to the page (kept within the pages), gliding or at once, and reports it.</summary>
		public void ChangePage(int page, bool animate)
		{
			if (scrollRect == null)
			{
				Initialize();
			}

			currentPage = Mathf.Clamp(page, 0, Mathf.Max(0, PageCount - 1));
			targetPosition = PagePosition(currentPage);
			snapping = animate;
			if (!animate)
			{
				scrollRect.horizontalNormalizedPosition = targetPosition;
			}

			if (onPageChange != null)
			{
				onPageChange(currentPage);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (scrollRect == null || PageCount < 2)
			{
				return;
			}
			ChangePage(Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * (PageCount - 1)), true);
		}

		private float PagePosition(int page)
		{
			return PageCount > 1 ? (float)page / (PageCount - 1) : 0f;
		}

		private void Update()
		{
			if (!snapping)
			{
				return;
			}

			float position = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetPosition, snapSpeed * Time.unscaledDeltaTime);
			if (Mathf.Abs(position - targetPosition) < 0.001f)
			{
				position = targetPosition;
				snapping = false;
			}
			scrollRect.horizontalNormalizedPosition = position;
		}
	}
}
