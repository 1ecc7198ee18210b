// Stand-in for the engine's ToggleGroup: at most one of its toggles is on, and unless allowSwitchOff, exactly one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[DisallowMultipleComponent]
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField]
		private bool m_AllowSwitchOff;

		[System.NonSerialized]
		private readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get => m_AllowSwitchOff;
			set => m_AllowSwitchOff = value;
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!toggles.Contains(toggle))
			{
				toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);

		/// <summary>Turns the group's other toggles off because this one came on.</summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle other in toggles.ToArray())
			{
				if (other != toggle && other.isOn)
				{
					if (sendCallback)
					{
						other.isOn = false;
					}
					else
					{
						other.SetIsOnWithoutNotify(false);
					}
				}
			}
		}

		public bool AnyTogglesOn() => toggles.Any(t => t != null && t.isOn);

		internal bool IsOnlyToggleOn(Toggle toggle) => toggle.isOn && toggles.All(t => t == toggle || t == null || !t.isOn);

		protected override void Start()
		{
			base.Start();
			EnsureValidState();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			EnsureValidState();
		}

		/// <summary>Unless switching off is allowed, turns the first toggle on when none is.</summary>
		public void EnsureValidState()
		{
			if (!m_AllowSwitchOff && toggles.Count > 0 && !AnyTogglesOn())
			{
				toggles[0].isOn = true;
			}
		}
	}
}
