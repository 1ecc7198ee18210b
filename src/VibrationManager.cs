using UnityEngine;
using Rewired;

public class VibrationManager : Singleton<VibrationManager>
{
	[Header("Console specific settings")]
	[Range(0f, 1f), SerializeField] private float DefaultMultiplier;
	[Range(0f, 1f), SerializeField] private float NintendoSwitchMultiplier;

	bool vibrationEnabled;

	bool initialized = false;
	public void Initialize()
	{
		vibrationEnabled = PlayerData.VibrationEnabled;
		#if USE_DEBUG_CONTROLS
		vibrationEnabled = false;
		#endif

		// Create Player vibration data objects
		for(int i = 0; i < playerVibrationData.Length; i++)
			playerVibrationData[i] = new PlayerVibrationData(i);

		initialized = true;
	}


	private PlayerVibrationData[] playerVibrationData = new PlayerVibrationData[4];

	public void SetVibration(int playerIndex, float leftVibration, float rightVibration)
	{
		GetPlayerVibrationData(playerIndex).SetVibration(leftVibration, rightVibration);
	}

	public void SetVibrationEnabled(bool enabled)
	{
		PlayerData.VibrationEnabled = enabled;
		vibrationEnabled = enabled;
		if(enabled)
			SetVibration(1f, 1f, 0.2f);
	}

	public void SetVibration(float leftVibration, float rightVibration)
	{
		foreach(PlayerVibrationData data in playerVibrationData)
		{
			data.SetVibration(leftVibration, rightVibration);
		}
	}

	public void SetVibration(int playerIndex, float leftVibration, float rightVibration, float duration)
	{
		GetPlayerVibrationData(playerIndex).SetTimedVibration(leftVibration, rightVibration, duration);
	}

	public void SetVibration(float leftVibration, float rightVibration, float duration)
	{
		foreach(PlayerVibrationData data in playerVibrationData)
		{
			data.SetTimedVibration(leftVibration, rightVibration, duration);
		}
	}

	public void StopVibration(int playerIndex)
	{
		GetPlayerVibrationData(playerIndex).SetVibration(0f, 0f);
	}

	public void StopAllVibration()
	{
		foreach(PlayerVibrationData data in playerVibrationData)
		{
			data.SetVibration(0f, 0f);
		}
	}


	private float consoleSpecificMultiplier
	{
		get
		{
			if(PlatformDependent.NintendoSwitchOnDevice)
			{
				return NintendoSwitchMultiplier;
			}

			return DefaultMultiplier;
		}
	}

	private PlayerVibrationData GetPlayerVibrationData(int playerIndex)
	{
		return playerVibrationData[playerIndex];
	}

	#region Internal
	void Update()
	{
		if(!initialized)
			return;

		bool paused = Time.timeScale == 0f;

		foreach(var rewiredPlayer in ReInput.players.Players)
		{
			PlayerVibrationData data = GetPlayerVibrationData(rewiredPlayer.id);

			// Count down timer
			bool timedVibrationEnabled = data.Duration > 0f;
			if(timedVibrationEnabled)
				data.Duration = Mathf.Clamp(data.Duration - Time.deltaTime, 0f, float.MaxValue);

			foreach(var joystick in rewiredPlayer.controllers.Joysticks)
			{
				if(!paused && vibrationEnabled)
				{
					if(joystick.supportsVibration)
					{
						if(joystick.vibrationMotorCount < 1)
						{
							continue;
						}
							
						// Check for non-locked vibration
						float mostVibrationValue = Mathf.Max(data.LeftVibration, data.RightVibration);
						float mostLockedVibrationValue = Mathf.Max(data.LockedLeftVibration, data.LockedRightVibration);

						float curLeftVib = timedVibrationEnabled ? data.LockedLeftVibration : data.LeftVibration;
						float curRightVib = timedVibrationEnabled ? data.LockedRightVibration : data.RightVibration;

						float curMostVib = timedVibrationEnabled ? mostLockedVibrationValue : mostVibrationValue;

						bool motorPairedVibration = joystick.vibrationMotorCount > 1;

						float curleft = motorPairedVibration? curLeftVib : curMostVib;
						float curright = motorPairedVibration? curRightVib : curMostVib;

						joystick.SetVibration(curleft * consoleSpecificMultiplier, curright * consoleSpecificMultiplier);
					}
				}
				else
				{
					if(joystick.supportsVibration)
					{
						if(joystick.vibrationMotorCount < 1)
						{
							continue;
						}
						joystick.StopVibration();
					}
				}
			}
		}
	}

	float MaxInArray(float[] array)
	{
		if(array.Length == 0)
			return 0;

		float max = array[0];
		for(int i = 1; i < array.Length; i++)
		{
			if(array[i] > max)
				max = array[i];
		}
		return max;
	}

	class PlayerVibrationData
	{
		public int PlayerIndex;

		public float LeftVibration, RightVibration;
		public float LockedLeftVibration, LockedRightVibration;
		public float Duration;

		public PlayerVibrationData(int playerIndex, float leftVibration = 0f, float rightVibration = 0f)
		{
			PlayerIndex = playerIndex;
			LeftVibration = leftVibration;
			RightVibration = rightVibration;
			Duration = 0f;
		}

		public void SetVibration(float leftVibration, float rightVibration)
		{
			LeftVibration = leftVibration;
			RightVibration = rightVibration;
		}

		public void SetTimedVibration(float leftVibration, float rightVibration, float duration)
		{
			LockedLeftVibration = leftVibration;
			LockedRightVibration = rightVibration;
			Duration = duration;
		}
	}
	#endregion
}
