/*
 * Defines challenge data. ChallengeDesciptor is the serialized template: identifier, difficulty,
 * reward multiplier, finish and reset conditions, and sub-actions with target ranges.
 * ChallengeInstance is one live run of it, with target, progress and state arrays sized to the
 * template's actions. An instance clones the template's optional extension, initialises it with
 * the seed and index, and re-raises the extension's finished event as its own; Cleanup unhooks
 * that handler. UpdateCopy builds the localized title and description from ActionTargetCounts, so
 * it gives correct text only after those targets are filled.
 */
using System;
using Rekt.Challenges;
using UnityEngine;

namespace Rekt.Challenges {
    [Serializable]
    public class ChallengeDesciptor {
        public string              Identifier;
        public BaseChallengeExtension Extension;
        public ChallengeDifficulty Difficulty;
        public float               RewardCountMultiplier = 10f;
        public bool                ShowHUDProgress = true;
        public ChallengeCondition  FinishCondition;
        public ChallengeCondition[] ResetCondition;
        public ChallengeSubAction[] Actions;
        public TutorialHintType TutorialHint;

        public string Hash {
            get {
                // Concatenating the enum gives its name, so one identifier at different
                // difficulties yields distinct hashes.
                return Identifier + "_" + Difficulty;
            }
        }
    }

    [Serializable]
    public class ChallengeSubAction {
        public ChallengeActionType Type;
        public int                 TargetMin;
        public int                 TargetMax = 99999;
        public int                 Increment = 1;
        public int                 IncInterval = 1;
        public bool                randomize;
    }

    public class ChallengeInstance {
        public int                  ChallengeSeed;
        public ChallengeDesciptor   Descriptor;
        public bool                 IsFinished;
        public bool                 AllActionsCompleted;
        public int                  InstanceIndex;
        public bool                 InstanceIsNew;
        public bool                 InstanceIsTutorial;
        public string               FormattedTitle;
        public string               FormattedDescription;
        public int                  Reward;
        public float[]              ActionTargetCounts;
        public float[]              ActionCurrentCounts;
        public ChallengeActionState[] ActionStates;

        public BaseChallengeExtension Extension { get; private set; }

        public ChallengeInstance(int challengeSeed, ChallengeDesciptor descriptor, int instanceIndex, bool isNew, bool isTutorial)
        {
            ChallengeSeed   = challengeSeed;
            Descriptor      = descriptor;
            InstanceIndex   = instanceIndex;
            InstanceIsNew   = isNew;
            InstanceIsTutorial = isTutorial;

            if (Descriptor.Extension != null)
            {
                // The extension is cloned so each instance has its own state and the shared
                // descriptor asset stays untouched.
                Extension = UnityEngine.Object.Instantiate(Descriptor.Extension);
                Extension.Init(challengeSeed, instanceIndex);
                Extension.finished += HandleChallengeFinished;
            }

            // All three arrays share the action count, so an action's index means the same in
            // each; a null Actions array throws here.
            int actionCnt = descriptor.Actions.Length;
            ActionTargetCounts = new float[actionCnt];
            ActionCurrentCounts = new float[actionCnt];
            ActionStates = new ChallengeActionState[actionCnt];
        }

        public event Action<ChallengeInstance> finished;

        public void Cleanup()
        {
            // Only unsubscribes; the cloned extension is not destroyed here.
            if (Extension != null) { Extension.finished -= HandleChallengeFinished; }
        }

        private void HandleChallengeFinished(BaseChallengeExtension extension)
        {
            // The event is null when nothing has subscribed.
            if (finished != null)
                finished(this);
        }

        public override string ToString ()
        {
            return "ChallengeInstance: " + FormattedTitle + " {" + Descriptor.Hash + " - " + InstanceIndex + "}";
        }

        /// <summary>
        /// Clears progress and per-action states to their defaults but keeps targets, IsFinished
        /// and the formatted text.
        /// </summary>
        public void ResetState()
        {
            AllActionsCompleted = false;
            Array.Clear(ActionCurrentCounts, 0, ActionCurrentCounts.Length);
            Array.Clear(ActionStates, 0, ActionStates.Length);
        }

        public void UpdateCopy()
        {
            var rawTitle = Singleton<Localization>.Instance.ChallengesModel.GetTitle(Descriptor.Identifier);
            var rawDesc  = Singleton<Localization>.Instance.ChallengesModel.GetDescription(Descriptor.Identifier);
            // Target counts are inserted into both texts, and button substitution is then applied
            // to the description only.
            FormattedTitle = Singleton<ChallengeManager>.Instance.ApplyTargetCountSyntax(rawTitle, ActionTargetCounts);
            FormattedDescription = Singleton<ChallengeManager>.Instance.ApplyTargetCountSyntax(rawDesc, ActionTargetCounts);
            FormattedDescription = Singleton<Localization>.Instance.ReplaceActionsWithButtons(FormattedDescription);
        }
    }    
}
