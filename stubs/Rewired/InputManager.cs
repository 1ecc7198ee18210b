// Stand-in for Rewired's Input Manager scene object: it holds the action table and players and makes ReInput ready.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	/// <summary>
	/// The scene's input set-up. Fill <see cref="actions"/> and <see cref="playerCount"/> before it wakes; on Awake
	/// ReInput becomes ready with those actions, players 0..playerCount-1 and the keyboard. A second manager removes
	/// itself while one is live.
	/// </summary>
	public class InputManager : MonoBehaviour
	{
		public List<InputAction> actions = new List<InputAction>();
		public int playerCount = 1;
		public int maxJoysticksPerPlayer = 1;
		public bool autoAssignJoysticks = true;

		/// <summary>Adds an action to the table (before the manager wakes).</summary>
		public InputManager AddAction(int id, string name)
		{
			actions.Add(new InputAction(id, name));
			return this;
		}

		private void Awake()
		{
			if (ReInput.isReady)
			{
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);
			ReInput.Initialize(this);
		}

		private void OnDestroy()
		{
			if (ReInput.IsOwner(this))
			{
				ReInput.Shutdown();
			}
		}
	}
}
