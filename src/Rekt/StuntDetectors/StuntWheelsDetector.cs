using UnityEngine;

namespace Rekt.StuntDetectors
{
    public class StuntWheelsDetector : BaseStuntDetector
    {
        /// <summary>
        /// Stores if the player is currently on his wheels
        /// </summary>
        [HideInInspector]
        public bool OnTwoWheels;
        /// <summary>
        /// Gives the string needed in the HUD
        /// </summary>
        [HideInInspector]
        public string WheelCurrentString;
        /// <summary>
        /// Gives the string needed in the job list
        /// </summary>
        [HideInInspector]
        public string WheelStreakString;

        /// <summary>
        /// A required time for the two wheel stunt to start
        /// </summary>
        [SerializeField]
        private float wheelStuntStartTime = 0.3f;

        private float wheelTime;
        private string twoWheelsText;

        public override void OnInit()
        {
            twoWheelsText = Localization.Instance.StuntsModel.GetText("two-wheels");
        }

        /// <summary>
        /// Get how much score the player has done on his two wheels so far
        /// </summary>
        public float TwoWheelScore
        {
            get
            {
                return Mathf.Round(wheelTime * StuntManager.WheelScoreRateStatic);
            }
        }

        /// <summary>
        /// Stops the two wheels stunts, and adds any score from them to the main score
        /// </summary>
        public void EndStreak()
        {
            WheelStreakString = WheelCurrentString = string.Empty;
        }

        /// <summary>
        /// Starts the wheelie detection, and adds the time to the time of the current two-wheels stunt
        /// </summary>
        public void DetectWheels()
        {
            // Check if the player in on two wheels
            if (vp.groundedWheels == 2)
            {
                // Check if the player is on the same side of the two grounded wheels
                if ((vp.Wheels[0].grounded && vp.Wheels[3].grounded) || (vp.Wheels[1].grounded && vp.Wheels[2].grounded))
                {
                    // Add the fixed delta time to two wheels time
                    wheelTime += Time.fixedDeltaTime;
                    // Check if the string is to be made, and show the wheelie time change in decimals
                    if ((wheelTime > wheelStuntStartTime) && makeStrings)
                    {
                        WheelCurrentString = twoWheelsText + " " + string.Format("{0:0.0}", wheelTime) + "s "; // Current two wheels string
                    }

                    // The player is on two wheels
                    OnTwoWheels = true;
                    return;
                }
            }

            // The player is not on his two wheels
            OnTwoWheels = false;

            // Make the streak and current wheel strings
            if (wheelTime > wheelStuntStartTime)
            {
                if (makeStrings)
                {
                    WheelStreakString = twoWheelsText + " " + string.Format("{0:0.0}", wheelTime) + "s"; // Total two wheels score
                }

                // Add the score from the two wheels to the streak score
                parent.StreakScore += TwoWheelScore;
            }

            // Reset the time of the two-wheels stunt
            wheelTime = 0;

            // Reset the two wheels string
            WheelCurrentString = string.Empty;
        }
    }
}
