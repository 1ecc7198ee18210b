// Stand-in for FMOD for Unity's errors for an event, bus or VCA path that names nothing.
using System;

namespace FMODUnity
{
	public class EventNotFoundException : Exception
	{
		public EventNotFoundException(string path) : base("FMOD Studio event not found '" + path + "'")
		{
		}
	}

	public class BusNotFoundException : Exception
	{
		public BusNotFoundException(string path) : base("FMOD Studio bus not found '" + path + "'")
		{
		}
	}

	public class VCANotFoundException : Exception
	{
		public VCANotFoundException(string path) : base("FMOD Studio VCA not found '" + path + "'")
		{
		}
	}
}
