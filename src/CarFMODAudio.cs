using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// The engine sound of a car: an FMOD event per car model whose pitch follows the car's speed.
/// </summary>
public class CarFMODAudio : MonoBehaviour
{
	private VehicleParent vehicle;
	private EventInstance engine;
	private bool hasEngine;

	private void Awake()
	{
		vehicle = GetComponent<VehicleParent>();
	}

	public void CreateEngineAudio(string eventRef)
	{
		engine = RuntimeManager.CreateInstance(eventRef);
		engine.start();
		hasEngine = true;
	}

	public void RemoveEngineAudio()
	{
		if (hasEngine)
		{
			engine.stop(STOP_MODE.IMMEDIATE);
			engine.release();
			hasEngine = false;
		}
	}

	public void UpdateEngineAudio()
	{
		if (hasEngine)
		{
			bool muted = Audio.Instance == null || Audio.Instance.CarEngineMuted;
			engine.setVolume(muted ? 0f : Audio.Instance.SFXVolume);
			engine.setPitch(1f + Mathf.Abs(vehicle.SpeedPercentage));
		}
	}

	private void OnDestroy()
	{
		RemoveEngineAudio();
	}
}
