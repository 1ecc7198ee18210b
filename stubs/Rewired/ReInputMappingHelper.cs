// Stand-in for Rewired's ReInput.MappingHelper: the table of actions.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
	public static partial class ReInput
	{
		public sealed class MappingHelper
		{
			private readonly List<InputAction> actions;

			internal MappingHelper(List<InputAction> actions)
			{
				this.actions = actions;
			}

			public IList<InputAction> Actions => actions.AsReadOnly();

			public InputAction GetAction(int actionId) => actions.FirstOrDefault(a => a.id == actionId);

			/// <summary>
			/// A duplicate name resolves to the first matching action.
			/// </summary>
			public InputAction GetAction(string actionName) => actions.FirstOrDefault(a => a.name == actionName);
		}
	}
}
