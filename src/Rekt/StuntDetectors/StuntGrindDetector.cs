/*
 * Tracks one vehicle's grinds, using the fixed time step for distance. While the vehicle reports
 * grinding, DetectGrind adds to the current distance and score, builds HUD and job-list strings
 * from a localized name, and reports integer progress to StuntManager. On the first step without
 * grinding, it moves the grind into the streak distance and the parent's StreakScore, then reports
 * completion. OnInit must run before DetectGrind because it fills the name table. ResetGrind
 * clears only the current grind, while EndStreak also clears the streak totals and the current
 * string.
 */
using System.Collections.Generic;
using Rekt.Challenges;
using UnityEngine;

namespace Rekt.StuntDetectors
{
    public class StuntGrindDetector : BaseStuntDetector
    {
        /// <summary>
        /// Sets if grind detection is currently active
        /// </summary>
        [HideInInspector]
        public bool IsGrinding;
        /// <summary>
        /// Gives the string needed in the job list
        /// </summary>
        [HideInInspector]
        public string GrindStreakString;
        /// <summary>
        /// Gives the string needed in the HUD
        /// </summary>
        [HideInInspector]
        public string GrindCurrentString;

        /// <summary>
        /// Distance of the current grind
        /// </summary>
        private float grindDist;
        /// <summary>
        /// Distance of the current grind streak
        /// </summary>
        private float grindStreakDist;
        /// <summary>
        /// The grind score multiplied by the rate
        /// </summary>
        private float grindScore;
        private float endGrindTime;

        /// <summary>
        /// Fallback text for any action type with no entry in localizedGrindNames; it is set in
        /// OnInit and is still null before then.
        /// </summary>
        private string defaultGrindNameLocalized;
        /// <summary>
        /// The field initializer gives an empty table. A lookup made before OnInit therefore finds
        /// nothing and falls back to defaultGrindNameLocalized.
        /// </summary>
        private Dictionary<ChallengeActionType, string> localizedGrindNames = new Dictionary<ChallengeActionType, string>();

        /// <summary>
        /// Resolves every localized grind name once, so each step needs only a dictionary lookup
        /// instead of a GetText call. A type added to GetGrindLocalizationKey but not to this table
        /// will display the default name.
        /// </summary>
        public override void OnInit()
        {
            LocalizationModel stuntsLoc = Localization.Instance.StuntsModel;
            defaultGrindNameLocalized = stuntsLoc.GetText("grind");
            // The table is replaced rather than added to, so calling OnInit again refreshes the
            // names without duplicate-key errors from the earlier entries.
            localizedGrindNames = new Dictionary<ChallengeActionType, string>()
            {
                { ChallengeActionType.DoNoseGrind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoNoseGrind)) },
                { ChallengeActionType.DoCrookedGrind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoCrookedGrind)) },
                { ChallengeActionType.Do50Grind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.Do50Grind)) },
                { ChallengeActionType.DoSaladGrind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSaladGrind)) },
                { ChallengeActionType.Do5050Grind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.Do5050Grind)) },
                { ChallengeActionType.DoSmithGrind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSmithGrind)) },
                { ChallengeActionType.DoSwitchNoseGrind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchNoseGrind)) },
                { ChallengeActionType.DoSwitchCrookedGrind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchCrookedGrind)) },
                { ChallengeActionType.DoSwitch50Grind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitch50Grind)) },
                { ChallengeActionType.DoSwitchSaladGrind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchSaladGrind)) },
                { ChallengeActionType.DoSwitch5050Grind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitch5050Grind)) },
                { ChallengeActionType.DoSwitchSmithGrind, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchSmithGrind)) },
                { ChallengeActionType.DoBoardSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoBoardSlide)) },
                { ChallengeActionType.DoNoseSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoNoseSlide)) },
                { ChallengeActionType.DoTailSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoTailSlide)) },
                { ChallengeActionType.DoDarkSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoDarkSlide)) },
                { ChallengeActionType.DoCasperSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoCasperSlide)) },
                { ChallengeActionType.DoSwitchCasperSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchCasperSlide)) },
                { ChallengeActionType.DoCasperNoseSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoCasperNoseSlide)) },
                { ChallengeActionType.DoSwitchCasperNoseSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoSwitchCasperNoseSlide)) },
                { ChallengeActionType.DoPrimoSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoPrimoSlide)) },
                { ChallengeActionType.DoNoseBluntSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoNoseBluntSlide)) },
                { ChallengeActionType.DoTailBluntSlide, stuntsLoc.GetText(GetGrindLocalizationKey(ChallengeActionType.DoTailBluntSlide)) },
            };
        }

        /// <summary>
        /// Get how much score the player has done grinding so far
        /// </summary>
        public float GrindScore { get { return grindScore; } }

        /// <summary>
        /// Stop checking the current grind, and restart the grind variables
        /// </summary>
        public void ResetGrind()
        {
            // Unlike EndStreak, this keeps grindStreakDist and GrindCurrentString, so a later
            // grind in the same streak still adds to the earlier distance.
            IsGrinding = false;
            grindDist = 0;
            // The current grindScore is dropped here without being added to parent.StreakScore.
            // With distance and score both zero, DetectGrind's stop branch is skipped, so no
            // completion is reported for this grind.
            grindScore = 0;
            GrindStreakString = string.Empty;
        }

        /// <summary>
        /// Stops any and all grind tricks, and adds any score from them to the main score
        /// </summary>
        public void EndStreak()
        {
            // Clears the streak as well as the current grind without adding grindScore to
            // parent.StreakScore. Any unbanked grind points are discarded, and the next
            // non-grinding step does not report completion.
            grindDist = grindStreakDist = 0;
            grindScore = 0;
            GrindStreakString = GrindCurrentString = string.Empty;
        }

        /// <summary>
        /// Check if the player is grinding
        /// </summary>
        public void DetectGrind()
        {
            // Check if the player is grinding
            if (vp.Grinding)
            {
                // Add the velocity to the grind distance
                grindDist += vp.velMag * Time.fixedDeltaTime;
                // Get how much the current grind is worth in score per fixed frame with the rate
                grindScore += StuntManager.GrindScoreRateStatic * Mathf.Abs(vp.localVelocity.x) * Time.timeScale;

                // Streak total shown in the job list. For example, earlier grinds of 12 m plus a
                // current 3.5 m display as 15.5 m.
                float grindTotalDist = grindStreakDist + grindDist;

                // Looked up every step from the GrindType the vehicle reports at that step, so the
                // label follows that value rather than the type the grind began with.
                string grindLocalizedName = GetGrindLocalizedName(vp.GrindType);
                // Set the grind streaks and grind current strings
                if (makeStrings)
                {
                    // The streak string carries the running streak distance. The current string
                    // carries only the name, with a leading space.
                    GrindStreakString = grindLocalizedName + ": " + NumberFormat.ScoreToString(grindTotalDist) + "m";
                    GrindCurrentString = " " + grindLocalizedName;
                }

                // Progress is reported every step with the distance truncated toward zero, so 3.9
                // m reports 3. The generic DoGrind action always receives it.
                StuntManager.NotifyStunt(vp.PlayerID, ChallengeActionType.DoGrind, (int)grindDist);
                // The specific type is reported only when it differs from DoGrind, so the generic
                // action is never notified twice in one step.
                if (vp.GrindType != ChallengeActionType.DoGrind)
                {
                    StuntManager.NotifyStunt(vp.PlayerID, vp.GrindType, (int)grindDist);
                }
            }
            // If grind has stopped, and we want to continue the streak
            else if (grindDist > 0 || grindScore > 0)
            {
                // Add the grind distance to the streak distance and set grind to 0 without setting the streak distance to 0
                grindStreakDist += grindDist;
                // Score is banked into the parent streak only here, on the first step after
                // grinding stops. Zeroing distance and score below makes the branch condition
                // false, so this runs once per grind.
                parent.StreakScore += grindScore;
                grindDist = 0;
                grindScore = 0;

                // GrindStreakString is left as it is, so the job list keeps showing the streak
                // total after the grind ends.
                GrindCurrentString = string.Empty;


                // Grind streak
                StuntManager.NotifyStuntComplete(vp.PlayerID, ChallengeActionType.DoGrind);

                // Completion uses vp.GrindType as it stands on this non-grinding step, not a value
                // saved during the grind.
                if (vp.GrindType != ChallengeActionType.DoGrind)
                {
                    StuntManager.NotifyStuntComplete(vp.PlayerID, vp.GrindType);
                }
            }
        }

        private string GetGrindLocalizedName(ChallengeActionType actionType)
        {
            string localizedGrindName;
            // Types with no table entry, including DoGrind itself, receive the default grind name.
            if (!localizedGrindNames.TryGetValue(actionType, out localizedGrindName))
            {
                localizedGrindName = defaultGrindNameLocalized;
            }
            return localizedGrindName;
        }

        private string GetGrindLocalizationKey(ChallengeActionType actionType)
        {
            // Returns the localization key for each specific grind or slide type. Anything else
            // gets "grind", the same key OnInit uses for the default name, so unknown types share
            // that text.
            switch (actionType)
            {
                case ChallengeActionType.DoNoseGrind:
                    return "nose-grind";
                case ChallengeActionType.DoCrookedGrind:
                    return "crooked-grind";
                case ChallengeActionType.Do50Grind:
                    return "5-0-grind";
                case ChallengeActionType.DoSaladGrind:
                    return "salad-grind";
                case ChallengeActionType.Do5050Grind:
                    return "50-50-grind";
                case ChallengeActionType.DoSmithGrind:
                    return "smith-grind";
                case ChallengeActionType.DoSwitchNoseGrind:
                    return "switch-nose-grind";
                case ChallengeActionType.DoSwitchCrookedGrind:
                    return "switch-crooked-grind";
                case ChallengeActionType.DoSwitch50Grind:
                    return "switch-5-0-grind";
                case ChallengeActionType.DoSwitchSaladGrind:
                    return "switch-salad-grind";
                case ChallengeActionType.DoSwitch5050Grind:
                    return "switch-50-50-grind";
                case ChallengeActionType.DoSwitchSmithGrind:
                    return "switch-smith-grind";
                case ChallengeActionType.DoBoardSlide:
                    return "board-slide";
                case ChallengeActionType.DoNoseSlide:
                    return "nose-slide";
                case ChallengeActionType.DoTailSlide:
                    return "tail-slide";
                case ChallengeActionType.DoDarkSlide:
                    return "dark-slide";
                case ChallengeActionType.DoCasperSlide:
                    return "casper-slide";
                case ChallengeActionType.DoSwitchCasperSlide:
                    return "switch-casper-slide";
                case ChallengeActionType.DoCasperNoseSlide:
                    return "casper-nose-slide";
                case ChallengeActionType.DoSwitchCasperNoseSlide:
                    return "switch-casper-nose-slide";
                case ChallengeActionType.DoPrimoSlide:
                    return "primo-slide";
                case ChallengeActionType.DoNoseBluntSlide:
                    return "nose-blunt-slide";
                case ChallengeActionType.DoTailBluntSlide:
                    return "tail-blunt-slide";
                default:
                    return "grind";
            }
        }
    }
}
