// Stand-in for the engine's Font asset: a blank placeholder that Text refers to.
namespace UnityEngine
{
	public partial class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}
}
