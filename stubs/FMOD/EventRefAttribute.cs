// Stand-in for FMOD for Unity's [EventRef] attribute, which marks a string field as an event path.
using UnityEngine;

namespace FMODUnity
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class EventRefAttribute : PropertyAttribute
	{
	}
}
