/*
 * Turns StuntManager events into progress on the manager's active challenges. Init finds the
 * scene's StuntManager once and subscribes to its stunt, stunt-complete and reset events.
 * StartGameSession and StopGameSession add and remove a handler on each active instance's finished
 * event, which forwards to ChallengeManager.FinishChallenge. OnStunt adds the delta to matching
 * actions still in state None, marks those that reach their target, and then flags instances whose
 * every action succeeded. OnStuntComplete and OnReset finish or reset challenges according to each
 * descriptor's finish and reset conditions.
 */
using Rekt;
using System;
using UnityEngine;

namespace Rekt.Challenges
{
    public class ChallengeStateValidator : MonoBehaviour
    {
        /// <summary>
        /// The manager that owns this component. Every callback returns early while it or its
        /// ActiveChallenges is null.
        /// </summary>
        ChallengeManager parent;
        StuntManager stuntManager;

        /// <summary>
        /// The manager calls this only once, so if no StuntManager exists at that moment, no stunt
        /// events are ever handled and only extension finishes reach the manager.
        /// </summary>
        public void Init(ChallengeManager parent)
        {
            this.parent = parent;
            this.stuntManager = GameObject.FindObjectOfType<StuntManager>();
            if (this.stuntManager != null)
            {
                this.stuntManager.OnStunt += this.OnStunt;
                this.stuntManager.OnStuntComplete += this.OnStuntComplete;
                this.stuntManager.OnReset += this.OnReset;
            }
            else
            {
                Debug.LogWarning("ChallengeStateValidator ERROR: Unable to find StuntManager");
            }
        }

        /// <summary>
        /// Each call adds one more handler per instance, which is why the manager always runs
        /// StopGameSession on the same slots first.
        /// </summary>
        public void StartGameSession()
        {
            if (this.parent == null ||
                this.parent.ActiveChallenges == null)
            {
                return;
            }

            foreach (var challenge in this.parent.ActiveChallenges)
            {
                if (challenge == null) continue;

                // Subscribe to challenge extension feedback
                challenge.finished += this.HandleExtensionFinished;
            }
        }

        /// <summary>
        /// Removes the handler from the instances currently in the slots, so it must run before a
        /// slot is replaced.
        /// </summary>
        public void StopGameSession()
        {
            if (parent == null ||
                parent.ActiveChallenges == null)
            {
                return;
            }

            foreach (var challenge in parent.ActiveChallenges)
            {
                if (challenge == null) continue;

                challenge.finished -= HandleExtensionFinished;
            }
        }

        void HandleExtensionFinished(ChallengeInstance challenge)
        {
            parent.FinishChallenge(challenge);
        }

        #region Callbacks

        /// <summary>
        /// Runs two passes over all slots. The first resets challenges that reset at the end of a
        /// stunt and still have an unfinished action of this stunt type. The second finishes
        /// challenges that finish at the end of a stunt, have all actions completed and have a
        /// succeeded action of this type.
        /// </summary>
        void OnStuntComplete(int player, ChallengeActionType type)
        {
            if (parent == null ||
                parent.ActiveChallenges == null)
            {
                return;
            }

            for (
              int challengeIdx = 0;
              challengeIdx < parent.ActiveChallenges.Length;
              ++challengeIdx
            )
            {
                var challenge = parent.ActiveChallenges[challengeIdx];
                if (challenge == null) continue;

                var descriptor = challenge.Descriptor;

                // Check for reset condition
                if (Array.IndexOf(descriptor.ResetCondition, ChallengeCondition.EndOfStunt) != -1)
                {
                    // Example: actions of type A and B, and a stunt of type A ends while action A
                    // is still in state None, so all progress on the challenge is cleared.
                    var lenActions = descriptor.Actions.Length;
                    for (int i = 0; i < lenActions; ++i)
                    {
                        if (descriptor.Actions[i].Type == type
                          && challenge.ActionStates[i] == ChallengeActionState.None)
                        {
                            challenge.ResetState();
                            parent.NotifyUpdateChallenge(challenge);
                            // One matching action is enough, so the reset happens at most once per
                            // challenge.
                            break;
                        }
                    }
                }
            }

            for (
              int challengeIdx = 0;
              challengeIdx < parent.ActiveChallenges.Length;
              ++challengeIdx
            )
            {
                var challenge = parent.ActiveChallenges[challengeIdx];
                if (challenge == null) continue;

                var descriptor = challenge.Descriptor;

                // Check for finish condition
                if (descriptor.FinishCondition == ChallengeCondition.EndOfStunt && challenge.AllActionsCompleted)
                {
                    var lenActions = descriptor.Actions.Length;
                    for (int i = 0; i < lenActions; ++i)
                    {
                        // Finished instances are not filtered here; FinishChallenge ignores them.
                        if (descriptor.Actions[i].Type == type &&
                            challenge.ActionStates[i] == ChallengeActionState.StuntSucces)
                        {
                            parent.FinishChallenge(challenge);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finishing takes priority over resetting. A challenge whose finish condition matches and
        /// whose actions are all complete is finished rather than reset, even if the same condition
        /// also resets it. Finished instances are skipped.
        /// </summary>
        void OnReset(int player, ChallengeCondition condition)
        {
            if (parent == null ||
                parent.ActiveChallenges == null)
            {
                return;
            }

            for (
              int challengeIdx = parent.ActiveChallenges.Length;
              --challengeIdx > -1;
            )
            {
                var challenge = parent.ActiveChallenges[challengeIdx];
                if (challenge == null || challenge.IsFinished)
                {
                    continue;
                }

                // Check finish condition
                if (challenge.Descriptor.FinishCondition == condition &&
                    challenge.AllActionsCompleted)
                {
                    parent.FinishChallenge(challenge);
                }
                else if (Array.IndexOf(challenge.Descriptor.ResetCondition, condition) != -1)
                {
                    challenge.ResetState();
                    parent.NotifyUpdateChallenge(challenge);
                }
            }
        }

        /// <summary>
        /// Only deltaAmount is applied. The completion check runs only when some action reached its
        /// target in this call.
        /// </summary>
        void OnStunt(int player, ChallengeActionType type, int amount, int deltaAmount)
        {
            if (parent == null ||
              parent.ActiveChallenges == null)
            {
                return;
            }

            if (this.ValidateAmount(type, deltaAmount))
            {
                this.CheckChallengeActionsCompleted();
            }
        }

        #endregion


        #region Challenge logic

        /// <summary>
        /// Returns true only if some action reached its target during this call. Listeners are
        /// notified once for each matching action whose count was updated, even if the target was
        /// not reached.
        /// </summary>
        bool ValidateAmount(
          ChallengeActionType type,
          int deltaAmount)
        {
            bool valueChanged = false;

            foreach (var challenge in parent.ActiveChallenges)
            {
                // Early-out invalid challenges
                if (challenge == null || challenge.IsFinished ||
                    challenge.AllActionsCompleted)
                {
                    continue;
                }

                var descriptor = challenge.Descriptor;

                int lenActions = descriptor.Actions.Length;
                for (int i = 0; i < lenActions; ++i)
                {
                    var action = descriptor.Actions[i];

                    if (action.Type == type &&
                      challenge.ActionStates[i] == ChallengeActionState.None)
                    {
                        // Capping with Min makes the count land exactly on the target, which the
                        // equality check below relies on. Example: count 8 plus delta 5 with
                        // target 10 gives 10, and the action succeeds.
                        challenge.ActionCurrentCounts[i] =
                          Math.Min(challenge.ActionCurrentCounts[i] + deltaAmount, challenge.ActionTargetCounts[i]);

                        parent.NotifyUpdateChallenge(challenge);

                        if (challenge.ActionCurrentCounts[i] == challenge.ActionTargetCounts[i])
                        {
                            challenge.ActionStates[i] = ChallengeActionState.StuntSucces;
                            valueChanged = true;
                        }
                    }
                }
            }

            return valueChanged;
        }

        /// <summary>
        /// Sets AllActionsCompleted once every action state of an instance is StuntSucces. The flag
        /// is not cleared here.
        /// </summary>
        void CheckChallengeActionsCompleted()
        {
            for (
              int challengeIdx = parent.ActiveChallenges.Length;
              --challengeIdx > -1;
            )
            {
                var challenge = parent.ActiveChallenges[challengeIdx];
                if (challenge == null || challenge.IsFinished ||
                    challenge.AllActionsCompleted)
                {
                    continue;
                }

                int completedCount = 0;
                foreach (ChallengeActionState state in challenge.ActionStates)
                {
                    if (state == ChallengeActionState.StuntSucces)
                    {
                        completedCount++;
                    }
                }

                // An instance with no actions passes this test at once, since 0 >= 0.
                if (completedCount >= challenge.ActionStates.Length)
                {
                    challenge.AllActionsCompleted = true;
                }
            }
        }
        #endregion
    }
}
