using Rewired.Integration.UnityUI;
using UnityEngine.EventSystems;

/// <summary>
/// The event system's input module: Rewired's, handing every navigation event on to the screens through DetectInput.
/// </summary>
public class UIInputModule : RewiredStandaloneInputModule
{
	protected override void OnAxisEventSent(AxisEventData data)
	{
		if (DetectInput.OnAxisEventSent != null)
		{
			DetectInput.OnAxisEventSent(data);
		}
	}
}
