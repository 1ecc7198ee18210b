using FMODUnity;
using UnityEngine;

/// <summary>
/// The ears of one player in split screen: FMOD hears the world from this camera as listener ListenerNumber.
/// </summary>
public class RektFMODListener : MonoBehaviour
{
	public int ListenerNumber;

	private void LateUpdate()
	{
		if (ListenerNumber >= 0)
		{
			RuntimeManager.SetListenerLocation(ListenerNumber, gameObject);
		}
	}
}
