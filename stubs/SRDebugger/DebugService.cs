// Stand-in for SRDebugger's debug service: the state of the in-game debug panel.
namespace SRDebugger.Services
{
	public interface IDebugService
	{
		bool IsDebugPanelVisible { get; }
	}

	/// <summary>The panel has no screen here and nothing opens it, so it stays hidden.</summary>
	internal sealed class DebugService : IDebugService
	{
		public bool IsDebugPanelVisible { get; private set; }
	}
}
