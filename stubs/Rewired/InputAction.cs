// Stand-in for Rewired's InputAction: one action of the Input Manager's table (id and name).
using System;
using UnityEngine;

namespace Rewired
{
	[Serializable]
	public class InputAction
	{
		[SerializeField] private int _id;
		[SerializeField] private string _name;

		public InputAction()
		{
		}

		public InputAction(int id, string name)
		{
			_id = id;
			_name = name;
		}

		public int id => _id;
		public string name => _name;

		public override string ToString() => _name + " (" + _id + ")";
	}
}
