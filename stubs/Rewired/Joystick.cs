// Stand-in for Rewired's Joystick: a simulated gamepad that the host connects, with vibration motors.
using System;
using UnityEngine;

namespace Rewired
{
	public sealed class Joystick : Controller
	{
		internal Joystick(int id, string name, Guid hardwareTypeGuid, int vibrationMotorCount) : base(ControllerType.Joystick, id, name)
		{
			this.hardwareTypeGuid = hardwareTypeGuid;
			this.vibrationMotorCount = vibrationMotorCount;
		}

		public Guid hardwareTypeGuid { get; }
		public int vibrationMotorCount { get; }
		public bool supportsVibration => vibrationMotorCount > 0;

		/// <summary>The current strength of the left (or only) motor, 0..1.</summary>
		public float vibrationLeftMotor { get; private set; }

		/// <summary>The current strength of the right motor, 0..1.</summary>
		public float vibrationRightMotor { get; private set; }

		public void SetVibration(float leftMotorValue, float rightMotorValue)
		{
			if (!supportsVibration)
			{
				return;
			}
			vibrationLeftMotor = Mathf.Clamp01(leftMotorValue);
			vibrationRightMotor = vibrationMotorCount > 1 ? Mathf.Clamp01(rightMotorValue) : 0f;
		}

		public void StopVibration()
		{
			vibrationLeftMotor = 0f;
			vibrationRightMotor = 0f;
		}
	}
}
