using UnityEngine;

namespace Rekt.StuntDetectors
{
    public class StuntJumpDetector : BaseStuntDetector
    {
        /// <summary>
        /// Sets if jump detection is currently active
        /// </summary>
        [HideInInspector]
        public bool IsJumping;
        /// <summary>
        /// Gives the string needed in the HUD
        /// </summary>
        [HideInInspector]
        public string JumpCurrentString;
        /// <summary>
        /// Gives the string needed in the job list
        /// </summary>
        [HideInInspector]
        public string JumpStreakString;
        /// <summary>
        /// Minimum distance voor a jump to count
        /// </summary>
        [SerializeField]
        private float minJumpDistance = 2f;
        /// <summary>
        /// Minimum height change for a jump to count
        /// </summary>
        [SerializeField]
        private float minJumpHeightChange = 1f;
        /// <summary>
        /// Minimum jump time for a jump to count
        /// </summary>
        [SerializeField]
        private float minJumpTime = 0.1f;
        /// <summary>
        /// The minimum height in meters a player must be in order to get a Far Out bonus
        /// </summary>
        [SerializeField]
        private float minHeightForHighJump = 10f;

        /// <summary>
        /// The distance of the jump
        /// </summary>
        private float jumpDist;
        /// <summary>
        /// The jump height in meters
        /// </summary>
        private float jumpHeight;
        /// <summary>
        /// The height change in the caluclation
        /// </summary>
        private float jumpHeightChange;
        /// <summary>
        /// The distance of the jump streak
        /// </summary>
        private float jumpStreakDist;
        /// <summary>
        /// The time in seconds the jump has been going on for
        /// </summary>
        private float jumpTime;

        // Positions describing the jump path
        private Vector3 jumpStart;
        private Vector3[] jumpPath;
        private Vector3 highPoint;

        private string jumpText;
        private bool cinematicCam;

        public override void OnInit()
        {
            jumpText = Localization.Instance.StuntsModel.GetText("jump");
            cinematicCam = SROptions.Current.AutoCinematicJumpCam || Cheat.IsActive(CheatType.CinematicCamera);
        }

        /// <summary>
        /// Total jump score
        /// </summary>
        public float JumpScore
        {
            get
            {
                return (jumpDist + jumpTime + jumpHeight) * StuntManager.JumpScoreRateStatic;
            }
        }

        /// <summary>
        /// Stops any and all jump tricks, and adds any score from them to the main score
        /// </summary>
        public void EndStreak()
        {
            // Set the jump start so there is no scorring when you land up high
            if (tr != null)
            {
                jumpStart = tr.position;
            }

            // Reset the total jump score and the jump distance
            jumpDist = jumpStreakDist = 0;
            jumpTime = 0;

            // Reset the streak and current strings
            JumpStreakString = JumpCurrentString = string.Empty;
        }

        /// <summary>
        /// Stop checking the current jump, and restart the jump variables
        /// </summary>
        public void ResetJump()
        {
            // Reset the time of the jump in seconds
            jumpTime = 0;
            // Reset the distance of the current jump
            jumpDist = 0;

            JumpStreakString = string.Empty;
        }

        /// <summary>
        /// Starts the detection of jumping, and gets the jump information if the player is jumping
        /// </summary>
        public void DetectJump()
        {
            // Check if the player is jumping or flipping
            if (vp.groundedWheels == 0)
            {
                // Send the rotation to the parent to save
                parent.RegisterRotation(true, tr.rotation.y);

                // Get the jump distance
                jumpDist = Vector3.Distance(jumpStart, tr.position);
                // Get the height change
                jumpHeightChange = Mathf.Abs(jumpStart.y - tr.position.y);
                // Add the fixed delta time to the jump time in seconds
                jumpTime += Time.fixedDeltaTime;
                // Check if the player is above the start
                if (tr.position.y > jumpStart.y)
                {
                    // Set the jump height
                    jumpHeight = Mathf.Max(Mathf.Abs(jumpStart.y - tr.position.y), jumpHeight);
                }

                // Check if the jump is current and should be counted
                if (jumpDist > minJumpDistance && jumpHeightChange > minJumpHeightChange && jumpTime > minJumpTime)
                {
                    // Get the total jump distance for the jump streak
                    float totalJumpDist = jumpStreakDist + jumpDist;

                    // Jump streak and current strings
                    if (makeStrings)
                    {
                        JumpStreakString = jumpText + ": " + NumberFormat.ScoreToString(totalJumpDist) + "m";
                        JumpCurrentString = " " + jumpText;
                    }

                    if (!IsJumping) // Start jump
                    {
                        // Set the trajectory
                        if (cinematicCam)
                        {
                            UpdateTrajectory(transform.position, rb.velocity, Physics.gravity);
                            vp.CameraController.DoCinematicCameraWhenCloseToPosition(highPoint);
                        }

                        // Check if the player is high enough for the Far Out bonus
                        if (jumpStart.y > minHeightForHighJump)
                        {
                            // Say the player has jumped high
                            parent.HighJump = true;
                        }
                        else
                        {
                            parent.HighJump = false;
                        }

                        // Check if the player is riding towards the start of the jump
                        if (vp.SpeedPercentage < 0)
                        {
                            // Set the player to be performing a fakie jump
                            parent.FakieJump = true;
                        }
                        else
                        {
                            parent.FakieJump = false;
                        }
                    }

                    if (engine)
                    {
                        // Add to the boost gauge
                        engine.boost += StuntManager.JumpBoostAddStatic * Time.timeScale * 0.01f;
                    }

                    if (!IsJumping)
                    {
                        ArenaEffectsManager.Instance.ReportJump();
                    }

                    IsJumping = true;

                    // Jump height stunt
                    StuntManager.NotifyStunt(vp.PlayerID, Challenges.ChallengeActionType.JumpHeight, (int)jumpHeight);
                    // Jump distance stunt
                    StuntManager.NotifyStunt(vp.PlayerID, Challenges.ChallengeActionType.JumpDistance, (int)jumpDist);
                }
            }
            else // Player is not flipping or jumping
            {
                // Send the rotation to the parent to save
                parent.RegisterRotation(false, tr.rotation.y);

                // If jump was going on before
                if (IsJumping)
                {
                    Score.Instance.ReportJumpHeightAndDuration(jumpHeight, jumpTime);

                    if (engine)
                    {
                        // Add to the boost gauge
                        engine.boost += (jumpDist + jumpTime + jumpHeight) * StuntManager.JumpBoostAddStatic * Time.timeScale * 0.01f;
                    }

                    // Streak gets multiplier
                    parent.StreakScore += JumpScore;

                    // Add the jump distance to the jump streak distance
                    jumpStreakDist += jumpDist;

                    // Reset the distance, time, and height of the current jump
                    jumpDist = jumpTime = jumpHeight = 0;

                    // Jump height stunt
                    StuntManager.NotifyStuntComplete(vp.PlayerID, Challenges.ChallengeActionType.JumpHeight);
                    // Jump distance stunt
                    StuntManager.NotifyStuntComplete(vp.PlayerID, Challenges.ChallengeActionType.JumpDistance);

                    // Stop the high jump live
                    parent.HighJump = false;

                    // Stop the player from having a fakie jump
                    parent.FakieJump = false;

                    // Reset the current string
                    JumpCurrentString = string.Empty;

                    // Jump has stopped
                    IsJumping = false;
                }
                else // No jump
                {
                    jumpStart = tr.position;
                    jumpTime = jumpHeight = 0;
                }
            }
        }

        private void OnDrawGizmos()
        {
            if (jumpPath != null && jumpPath.Length > 0)
            {
                ShowTrajectory();
            }
        }

        private void UpdateTrajectory(Vector3 initialPosition, Vector3 initialVelocity, Vector3 gravity)
        {
            int resolution = 70;
            float timeDelta = 1f / initialVelocity.magnitude; //rough estimate of how long it will take to meet target

            Vector3 position = initialPosition;
            Vector3 velocity = initialVelocity;

            jumpPath = new Vector3[resolution];
            highPoint = initialPosition;
            for (int i = 0; i < resolution; i++)
            {
                jumpPath[i] = position;
                position += velocity * timeDelta + 0.5f * gravity * timeDelta * timeDelta;
                velocity += gravity * timeDelta;

                // Cache this positions as for high point
                if (position.y > highPoint.y)
                    highPoint = position;
            }
        }

        /// <summary>
        /// Draw the line as an array-based line
        /// </summary>
        private void ShowTrajectory()
        {
            for (int i = 0; i < jumpPath.Length - 1; i++)
            {
                Gizmos.DrawLine(jumpPath[i], jumpPath[i + 1]);
            }

            Gizmos.DrawSphere(highPoint, 1f);
        }
    }
}
