// Stand-in for the engine's UI Slider: a value kept within min..max that fires onValueChanged and steps on moves.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A move along the slider's axis changes the value by a tenth of the range (1 for whole numbers) when there is
	/// no neighbour that way, as in the automatic mode, or an explicit mode that names none, or mode None.
	/// </summary>
	public class Slider : Selectable
	{
		public enum Direction
		{
			LeftToRight,
			RightToLeft,
			BottomToTop,
			TopToBottom
		}

		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private Direction m_Direction = Direction.LeftToRight;
		[SerializeField]
		private float m_MinValue;
		[SerializeField]
		private float m_MaxValue = 1f;
		[SerializeField]
		private bool m_WholeNumbers;
		[SerializeField]
		private float m_Value;
		[SerializeField]
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get => m_OnValueChanged;
			set => m_OnValueChanged = value;
		}

		public Direction direction
		{
			get => m_Direction;
			set => m_Direction = value;
		}

		public float minValue
		{
			get => m_MinValue;
			set
			{
				m_MinValue = value;
				Set(m_Value, true);
			}
		}

		public float maxValue
		{
			get => m_MaxValue;
			set
			{
				m_MaxValue = value;
				Set(m_Value, true);
			}
		}

		public bool wholeNumbers
		{
			get => m_WholeNumbers;
			set
			{
				m_WholeNumbers = value;
				Set(m_Value, true);
			}
		}

		public virtual float value
		{
			get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
			set => Set(value, true);
		}

		public float normalizedValue
		{
			get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
			set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
		}

		public override void OnMove(AxisEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				base.OnMove(eventData);
				return;
			}
			bool horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
			bool reversed = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
			switch (eventData.moveDir)
			{
				case MoveDirection.Left when horizontal && FindSelectableOnLeft() == null:
				case MoveDirection.Down when !horizontal && FindSelectableOnDown() == null:
					Set(reversed ? value + StepSize : value - StepSize, true);
					break;
				case MoveDirection.Right when horizontal && FindSelectableOnRight() == null:
				case MoveDirection.Up when !horizontal && FindSelectableOnUp() == null:
					Set(reversed ? value - StepSize : value + StepSize, true);
					break;
				default:
					base.OnMove(eventData);
					break;
			}
		}

		public override Selectable FindSelectableOnLeft() => AdjustsOn(true) ? null : base.FindSelectableOnLeft();
		public override Selectable FindSelectableOnRight() => AdjustsOn(true) ? null : base.FindSelectableOnRight();
		public override Selectable FindSelectableOnUp() => AdjustsOn(false) ? null : base.FindSelectableOnUp();
		public override Selectable FindSelectableOnDown() => AdjustsOn(false) ? null : base.FindSelectableOnDown();

		private float StepSize => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;

		/// <summary>In the automatic mode, moves along the slider's own axis change the value instead of navigating.</summary>
		private bool AdjustsOn(bool horizontalMove)
		{
			bool horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
			return navigation.mode == Navigation.Mode.Automatic && horizontal == horizontalMove;
		}

		private void Set(float input, bool notify)
		{
			float clamped = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers)
			{
				clamped = Mathf.Round(clamped);
			}
			if (m_Value == clamped)
			{
				return;
			}
			m_Value = clamped;
			if (notify)
			{
				m_OnValueChanged.Invoke(clamped);
			}
		}
	}
}
