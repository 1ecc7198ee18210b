// Stand-in for the engine's UI Scrollbar: a 0..1 value (optionally in steps) that fires onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_Value;
		[SerializeField]
		private float m_Size = 0.2f;
		[SerializeField]
		private int m_NumberOfSteps;
		[SerializeField]
		private ScrollEvent m_OnValueChanged = new ScrollEvent();

		public ScrollEvent onValueChanged
		{
			get => m_OnValueChanged;
			set => m_OnValueChanged = value;
		}

		/// <summary>
		/// Only stores the value and fires onValueChanged; unlike Unity's Scrollbar, this stub has
		/// no handle to move or redraw.
		/// </summary>
		public float value
		{
			get => m_NumberOfSteps > 1 ? Mathf.Round(m_Value * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1) : m_Value;
			set
			{
				float previous = this.value;
				m_Value = Mathf.Clamp01(value);
				if (this.value != previous)
				{
					m_OnValueChanged.Invoke(this.value);
				}
			}
		}

		public float size
		{
			get => m_Size;
			set => m_Size = Mathf.Clamp01(value);
		}

		public int numberOfSteps
		{
			get => m_NumberOfSteps;
			set => m_NumberOfSteps = value;
		}
	}
}
