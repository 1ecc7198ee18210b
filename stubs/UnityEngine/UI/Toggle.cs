// Stand-in for the engine's UI Toggle: an on/off switch that a click or submit flips, optionally in a ToggleGroup.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField]
		private bool m_IsOn;
		[SerializeField]
		private ToggleGroup m_Group;
		[SerializeField]
		private ToggleEvent m_OnValueChanged = new ToggleEvent();

		/// <summary>Shown while the toggle is on (its renderer's alpha follows isOn).</summary>
		public Graphic graphic;

		public ToggleEvent onValueChanged
		{
			get => m_OnValueChanged;
			set => m_OnValueChanged = value;
		}

		public bool isOn
		{
			get => m_IsOn;
			set => Set(value, true);
		}

		public ToggleGroup group
		{
			get => m_Group;
			set
			{
				if (m_Group != null)
				{
					m_Group.UnregisterToggle(this);
				}
				m_Group = value;
				if (m_Group != null && IsActive())
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn)
					{
						m_Group.NotifyToggleOn(this);
					}
				}
			}
		}

		public void SetIsOnWithoutNotify(bool value) => Set(value, false);

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				Flip();
			}
		}

		public virtual void OnSubmit(BaseEventData eventData) => Flip();

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Group != null)
			{
				m_Group.RegisterToggle(this);
				if (m_IsOn)
				{
					m_Group.NotifyToggleOn(this);
				}
			}
			ShowGraphic();
		}

		protected override void OnDisable()
		{
			if (m_Group != null)
			{
				m_Group.UnregisterToggle(this);
			}
			base.OnDisable();
		}

		private void Flip()
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}

		/// <summary>Changes the state; the last toggle on in a group that may not be all off stays on.</summary>
		private void Set(bool value, bool notify)
		{
			if (m_IsOn == value)
			{
				return;
			}
			if (!value && m_Group != null && m_Group.isActiveAndEnabled && !m_Group.allowSwitchOff && m_Group.IsOnlyToggleOn(this))
			{
				return;
			}
			m_IsOn = value;
			ShowGraphic();
			if (value && m_Group != null && IsActive())
			{
				m_Group.NotifyToggleOn(this, notify);
			}
			if (notify)
			{
				m_OnValueChanged.Invoke(value);
			}
		}

		private void ShowGraphic()
		{
			if (graphic != null)
			{
				graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
			}
		}
	}
}
