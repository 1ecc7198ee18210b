/*
 * Keeps a fixed number of active challenges per game session, chosen from a serialized descriptor
 * pool and persisted in PlayerData between sessions. StartGameSession stops any running session
 * and rebuilds the active slots, first from saved pending hashes and then from weighted random
 * picks. It then attaches a ChallengeStateValidator that reports completions back through
 * FinishChallenge, and starts each challenge's extension. Finishing advances the descriptor's
 * stored instance index, marks the slot finished and saves, and the slot gets a new challenge at
 * the next InitActiveChallenges or through ReplaceChallenge. Targets come from the stored seed and
 * instance index, and rewards grow with how high those targets sit in each action's range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rekt.Challenges
{
    /// <summary>
    /// Listeners assign the public Action fields directly, and each field is checked for null
    /// before it is invoked.
    /// </summary>
    public class ChallengeManager : Singleton<ChallengeManager>
    {
        public Action OnGamesessionStarted;
        public Action OnGamesessionStopped;
        public Action<ChallengeInstance> OnChallengeUpdated;
        public ChallengeFinishedDelegate OnChallengeFinished;
        /// <summary>
        /// activeChallengeIdx is the slot in ActiveChallenges that held the finished instance.
        /// </summary>
        public delegate void ChallengeFinishedDelegate(int activeChallengeIdx, ChallengeInstance finishedChallenge);

        /// <summary>
        /// Null until InitActiveChallenges first succeeds. After that its length is
        /// maxActiveChallenges, and slot i pairs with the pending hash saved under i.
        /// </summary>
        [HideInInspector]
        public ChallengeInstance[] ActiveChallenges;
        /// <summary>
        /// Instances are created by looking up a descriptor by Hash. The Identifier is used to keep
        /// one type from filling two slots while other types are free. The pool needs at least
        /// maxActiveChallenges entries or InitActiveChallenges does nothing.
        /// </summary>
        [SerializeField, UnityToolbag.Reorderable]
        ChallengeDesciptor[] challengeDesciptors;
        [SerializeField]
        int debugChallengeIndex = -1;       // Debug use only: -1 is random, 0-? is challege index
        [SerializeField]
        int maxActiveChallenges = 3;        // Amount of simultaneous challenges
        /// <summary>
        /// GetLevelCap casts index i straight to ChallengeDifficulty, so the entries follow the
        /// enum's order.
        /// </summary>
        [SerializeField]
        int[] difficultyCaps = new int[6];  // Total amount of challenges completed to unlock difficulty
        /// <summary>
        /// SetCalculatedReward indexes this by (int)ChallengeDifficulty, so each difficulty in use
        /// needs an entry.
        /// </summary>
        [SerializeField]
        int[] rewardBase = new int[6];      // Base reward for difficulty
        [SerializeField]
        float globalRewardCountMultiplier;  // Gobal reward multiplier

        // State validation
        ChallengeStateValidator stateValidator;

        public void StartGameSession()
        {
            // Runs before InitActiveChallenges because it works on the old ActiveChallenges. The
            // validator unsubscribes and the extensions stop on the instances that are about to be
            // cleaned up and discarded.
            StopGameSession();
            InitActiveChallenges();

            // The validator is added to this GameObject once and reused for every later session;
            // its Init hooks it to the scene's StuntManager.
            if (stateValidator == null)
            {
                stateValidator = gameObject.AddComponent<ChallengeStateValidator>();
                stateValidator.Init(this);
            }

            // Subscribes to the finished event of each instance now in the slots, so it must
            // follow InitActiveChallenges.
            stateValidator.StartGameSession();

            if (ActiveChallenges != null)
            {
                foreach (var challenge in ActiveChallenges)
                {
                    if (challenge == null) continue;

                    if (challenge.Extension != null)
                    {
                        challenge.Extension.ChallengeStart();
                    }
                }
            }

            if (OnGamesessionStarted != null)
            {
                OnGamesessionStarted();
            }
        }

        /// <summary>
        /// Resets the progress of every non-null instance and stops its extension, but leaves the
        /// instances in ActiveChallenges. Each step checks for null, so it also works before any
        /// session has started.
        /// </summary>
        public void StopGameSession()
        {
            if (ActiveChallenges != null)
            {
                foreach (var challenge in ActiveChallenges)
                {
                    if (challenge == null) continue;

                    challenge.ResetState();

                    if (challenge.Extension != null)
                    {
                        challenge.Extension.ChallengeStop();
                    }
                }
            }

            if (stateValidator != null)
            {
                stateValidator.StopGameSession();
            }

            if (OnGamesessionStopped != null)
            {
                OnGamesessionStopped();
            }
        }

        /// <summary>
        /// Ignores an instance that is not in a slot or is already marked finished, so a later call
        /// for the same finished instance does nothing.
        /// </summary>
        public void FinishChallenge(ChallengeInstance activeChallenge)
        {
            int activeIndex = Array.IndexOf(ActiveChallenges, activeChallenge);
            if (activeIndex == -1 || activeChallenge.IsFinished)
            {
                return;
            }

            // Listeners run before the instance is marked finished and before anything is saved.
            if (OnChallengeFinished != null)
            {
                OnChallengeFinished(activeIndex, activeChallenge);
            }

            // Raising the stored index gives the next instance of this descriptor a higher index,
            // which raises its targets in GetActionTargets and selects a different seed entry. The
            // stored index also counts as a play count in GetRandomUnusedHash.
            int instanceIndex = activeChallenge.InstanceIndex + 1;
            PlayerData.Challenges.SetInstanceIndex(activeChallenge.Descriptor, instanceIndex);

            // Once this instance is finished, SaveActiveChallenges deletes the slot's pending hash
            // and the instance's seed, so the slot is empty on the next load.
            this.ActiveChallenges[activeIndex].IsFinished = true;
            this.SaveActiveChallenges();

            int completedCount = PlayerData.Challenges.IncrementChallengesCompleted();

            // The test uses the running total with >=, so every completion after the threshold
            // calls UnlockAchievement again.
            if (completedCount >= Coins.Challenges_Needed_For_Complete)
            {
                Score.Instance.GameServices.UnlockAchievement(Score.LevelToAchievement(PlayerData.SelectedLevel));
            }
        }

        /// <summary>
        /// Used by the validator whenever counts or states change, so listeners can refresh the
        /// display.
        /// </summary>
        public void NotifyUpdateChallenge(ChallengeInstance challenge)
        {
            if (this.OnChallengeUpdated != null)
            {
                this.OnChallengeUpdated(challenge);
            }
        }

        /// <summary>
        /// The old seed is deleted and the old extension stopped before the slot is checked. If the
        /// old instance is not in ActiveChallenges, null is returned and nothing is put in its
        /// place.
        /// </summary>
        public ChallengeInstance ReplaceChallenge(ChallengeInstance oldChallenge)
        {
            PlayerData.Challenges.DeleteChallengeSeed(oldChallenge.Descriptor.Hash, oldChallenge.InstanceIndex);

            if (oldChallenge.Extension != null)
            {
                oldChallenge.Extension.ChallengeStop();
            }

            int idx = Array.IndexOf(ActiveChallenges, oldChallenge);
            if (idx != -1)
            {
                // The old instance is still in its slot at this point, so its type is left out of
                // the free list unless no type is free.
                var hash = GetRandomUnusedHash();
                var newChallenge = CreateNewChallengeInstance(hash, true);
                if (newChallenge.Extension != null)
                {
                    newChallenge.Extension.ChallengeStart();
                }

                // The validator follows the extensions of the session's challenges: swap the old one for the new
                if (stateValidator != null) stateValidator.StopGameSession();
                oldChallenge.Cleanup();
                ActiveChallenges[idx] = newChallenge;
                // StartGameSession only adds handlers to the current slots. Because
                // StopGameSession ran first, the other slots are not subscribed twice, and the old
                // instance is left unsubscribed.
                if (stateValidator != null) stateValidator.StartGameSession();
                // Writes the new slot's pending hash, index and seed.
                SaveActiveChallenges();

                return ActiveChallenges[idx];
            }
            return null;
        }

        public string CurrentLevelCap()
        {
            // Returns the enum name of the current cap, e.g. the name of the Tutorial value while
            // no higher threshold is met.
            return GetLevelCap().ToString();
        }

        public int GetTotalCompletedCount(LevelName level = LevelName.None)
        {
            return PlayerData.Challenges.GetCompletedChallengesCount(level);
        }

        #region Private

        /// <summary>
        /// Extensions are ScriptableObjects, which get no Update from Unity, so the manager ticks
        /// them every frame. This also happens between sessions, because StopGameSession keeps the
        /// instances.
        /// </summary>
        void Update()
        {
            if (ActiveChallenges != null)
            {
                foreach (var challenge in ActiveChallenges)
                {
                    if (challenge != null && challenge.Extension != null)
                    {
                        challenge.Extension.Update();
                    }
                }
            }
        }

        void OnEnable()
        {
            // The handler is only hooked if Localization already exists when this component is
            // enabled.
            if (Localization.Exists)
            {
                Localization.Instance.OnPlatformChanged += Localization_OnPlatformChanged;
            }
        }

        void OnDisable()
        {
            if (Localization.Exists)
            {
                Localization.Instance.OnPlatformChanged -= Localization_OnPlatformChanged;
            }
        }

        /// <summary>
        /// Calls UpdateCopy on every non-null slot so each challenge's text is rebuilt for the new
        /// platform.
        /// </summary>
        void Localization_OnPlatformChanged(Localization.Platform platform)
        {
            if (this.ActiveChallenges != null)
            {
                for (int i = 0; i < this.ActiveChallenges.Length; ++i)
                {
                    if (this.ActiveChallenges[i] != null)
                    {
                        this.ActiveChallenges[i].UpdateCopy();
                    }
                }
            }
        }

        void InitActiveChallenges()
        {
            // With too few descriptors the method returns before touching ActiveChallenges, so the
            // previous array, if any, stays in use.
            if (challengeDesciptors == null ||
                challengeDesciptors.Length < maxActiveChallenges)
            {
                Debug.LogWarning("Please add atleast " + maxActiveChallenges + " types of challenges to the challengeDesciptors");
                return;
            }

            if (ActiveChallenges != null)
            {
                foreach (var challenge in ActiveChallenges)
                {
                    // Old instances are cleaned up before the array is replaced, because nothing
                    // else refers to them afterwards.
                    if (challenge != null) challenge.Cleanup();
                }
            }

            ActiveChallenges = new ChallengeInstance[maxActiveChallenges];

            // Load previous challenges
            var numLoaded = LoadPendingChallenges();

            // Fill up any free slots with random challenges
            if (numLoaded < maxActiveChallenges)
            {
                // Slots are filled in order, and each pick sees the slots already filled. While
                // free types remain, no Identifier is used twice.
                AddMissingChallenges();
            }

            // Save newly added challenges
            SaveActiveChallenges();
        }

        /// <summary>
        /// Slot i is restored from the pending hash saved under i, as an instance built with isNew
        /// false. An empty hash, or one that matches no descriptor, leaves the slot null and is not
        /// counted.
        /// </summary>
        int LoadPendingChallenges()
        {
            var numLoaded = 0;
            for (int i = 0; i < ActiveChallenges.Length; ++i)
            {
                var hash = PlayerData.Challenges.GetPendingChallengeHash(i);
                if (!string.IsNullOrEmpty(hash))
                {
                    var challenge = CreateNewChallengeInstance(hash, false);
                    if (challenge != null)
                    {
                        ActiveChallenges[i] = challenge;
                        numLoaded++;
                    }
                }
            }
            return numLoaded;
        }

        void AddMissingChallenges()
        {
            for (int i = 0; i < ActiveChallenges.Length; ++i)
            {
                // A finished instance counts as an empty slot, like a null one.
                if (ActiveChallenges[i] == null || ActiveChallenges[i].IsFinished)
                {
                    ActiveChallenges[i] = CreateNewChallengeInstance(GetRandomUnusedHash(), true);
                }
            }
        }

        /// <summary>
        /// For each unfinished slot, writes the slot's pending hash, the descriptor's instance
        /// index and the seed keyed by hash and index. An empty or finished slot loses its pending
        /// hash, and a finished instance's seed is deleted too, so only open challenges survive a
        /// restart.
        /// </summary>
        void SaveActiveChallenges()
        {
            for (int i = 0; i < ActiveChallenges.Length; ++i)
            {
                var challenge = ActiveChallenges[i];

                if (challenge != null && !challenge.IsFinished)
                {
                    var hash = challenge.Descriptor.Hash;
                    PlayerData.Challenges.SetPendingChallengeHash(i, hash);
                    PlayerData.Challenges.SetInstanceIndex(challenge.Descriptor, challenge.InstanceIndex);
                    PlayerData.Challenges.SetChallengeSeed(challenge.Descriptor.Hash, challenge.InstanceIndex, challenge.ChallengeSeed);
                }
                else
                {
                    // Delete if the challenge is unavailable or if it is finished.
                    PlayerData.Challenges.DeletePendingChallengeHash(i);

                    if (challenge != null)
                    {
                        PlayerData.Challenges.DeleteChallengeSeed(challenge.Descriptor.Hash, challenge.InstanceIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first descriptor with a matching hash, logs an error and returns null if there
        /// is none. Reading the stored index and the seed stored for that hash and index means an
        /// instance rebuilt on load gets the same targets as before.
        /// </summary>
        ChallengeInstance CreateNewChallengeInstance(string hash, bool isNew)
        {
            var desc = Array.Find(challengeDesciptors, item => item.Hash == hash);
            if (desc == null)
            {
                Debug.LogError("CreateNewChallengeInstance ERROR: Hash not found: " + hash);
                return null;
            }

            var index = PlayerData.Challenges.GetInstanceIndex(desc);
            var seed = PlayerData.Challenges.GetChallengeSeed(hash, index);

            // The last argument marks Tutorial-difficulty descriptors.
            var instance = new ChallengeInstance(seed, desc, index, isNew, desc.Difficulty == ChallengeDifficulty.Tutorial);
            instance.ActionTargetCounts = GetActionTargets(seed, desc, index);
            instance.UpdateCopy();

            // Must follow the target assignment, because the reward is derived from
            // ActionTargetCounts.
            SetCalculatedReward(instance);

            PlayerData.SaveCachedValues(true);

            return instance;
        }

        /// <summary>
        /// One System.Random seeded with the stored seed is shared by all actions. The same seed,
        /// index and action list always give the same targets, because draws happen in action order
        /// and only for randomized actions.
        /// </summary>
        float[] GetActionTargets(int seed, ChallengeDesciptor descriptor, int index)
        {
            var nActions = descriptor.Actions.Length;
            var values = new float[nActions];

            var random = new System.Random(seed);
            for (int i = 0; i < nActions; ++i)
            {
                var action = descriptor.Actions[i];
                // A null action is skipped and keeps a target of 0.
                if (action == null) continue;

                // A non-positive IncInterval counts as 1. Example: index 7, IncInterval 3 gives
                // intervalCount 2; with TargetMin 10, Increment 5 and TargetMax 30 the cap is
                // min(10 + 10, 30) = 20.
                var intervalCount = (int)Math.Floor(index / (float)Math.Max(1, action.IncInterval));
                var nextTargetCapped = Math.Min(
                  action.TargetMin + (intervalCount * action.Increment),
                  action.TargetMax
                );

                if (action.randomize)
                {
                    // The upper bound of Next is exclusive, so with TargetMin 10 and a cap of 20
                    // the draw is 10 to 19. When the cap equals TargetMin, the draw is TargetMin.
                    var intValue = random.Next(action.TargetMin, nextTargetCapped);
                    // Max(1, Increment) keeps the modulo and the rounding off zero when Increment
                    // is 0.
                    if (intValue % Mathf.Max(1, action.Increment) != 0)
                    {
                        // Snaps to the nearest multiple of Increment, counted from zero rather
                        // than from TargetMin, then clamps to the full range. With Increment 5, 16
                        // becomes 15 and 17 becomes 20, which can reach the cap that Next itself
                        // never returns.
                        values[i] = Mathf.Clamp(RoundOff(intValue, Mathf.Max(1, action.Increment)), action.TargetMin, action.TargetMax);
                    }
                    else
                    {
                        values[i] = intValue;
                    }
                }
                else
                {
                    // Always have a fallback to a fixed reward
                    values[i] = nextTargetCapped;
                }
            }
            return values;
        }

        /// <summary>
        /// Uses the integer half of interval, so with interval 5 a remainder of 2 already rounds
        /// up: 12 becomes 15, 11 becomes 10, and exact multiples stay unchanged. interval must not
        /// be 0.
        /// </summary>
        public int RoundOff(int number, int interval)
        {
            int remainder = number % interval;
            number += (remainder < (interval / 2)) ? -remainder : (interval - remainder);
            return number;
        }

        /// <summary>
        /// Replaces each token [i] with target i formatted by NumberFormat. Each [si] becomes the
        /// localized plural suffix when target i is above 1, else nothing, e.g. [s0] with target 3
        /// gives the suffix and with target 1 gives nothing.
        /// </summary>
        public string ApplyTargetCountSyntax(string input, float[] targets)
        {
            string result = input;
            string plural = Localization.Instance.LocalizationModel.GetText("plural-character");

            for (int i = 0; i < targets.Length; ++i)
            {
                result = result.Replace("[" + i + "]", NumberFormat.ScoreToString(targets[i]));

                string stringToReplace = "[s" + i + "]";
                if (result.Contains(stringToReplace))
                {
                    result = result.Replace(stringToReplace, targets[i] > 1.0f ? plural : string.Empty);
                }
            }

            return result;
        }

        string GetRandomUnusedHash()
        {
            var freeDescriptors = new List<ChallengeDesciptor>();
            // Any type in a slot counts as used, including finished instances that have not been
            // replaced yet.
            foreach (var desc in challengeDesciptors)
            {
                // Filter away these descriptors, as they are already active
                var activeIdx = Array.FindIndex(ActiveChallenges, item => item != null && item.Descriptor.Identifier == desc.Identifier);
                if (activeIdx == -1)
                {
                    freeDescriptors.Add(desc);
                }
            }

            // Grab specified instance
            if (debugChallengeIndex >= 0 && debugChallengeIndex < challengeDesciptors.Length)
            {
                // The debug pick wins only when that descriptor is still free, and it skips the
                // level-cap filters below. Otherwise normal selection continues.
                var debugchallenge = freeDescriptors.Find(x => x.Hash == challengeDesciptors[debugChallengeIndex].Hash && x.Difficulty == challengeDesciptors[debugChallengeIndex].Difficulty);
                if (debugchallenge != null)
                {
                    return debugchallenge.Hash;
                }
            }

            //Switch
            if (PlatformDependent.NintendoSwitch)
            {
                // When PlatformDependent.NintendoSwitch is set, the descriptor with Identifier
                // swipedrift_tutorial is dropped from the free list.
                var removalInstance = freeDescriptors.Find(x => x.Identifier == "swipedrift_tutorial");
                if (removalInstance != null)
                {
                    freeDescriptors.Remove(removalInstance);
                }
            }

            // Filter on challenge level cap
            var levelCap = GetLevelCap();
            // Compares difficulties by enum order, so everything up to and including the cap
            // stays.
            freeDescriptors = freeDescriptors.FindAll(item => item.Difficulty <= levelCap);

            // Always filter away the tutorial when above the tutorial cap
            if (levelCap != ChallengeDifficulty.Tutorial)
            {
                freeDescriptors = freeDescriptors.FindAll(item => item.Difficulty != ChallengeDifficulty.Tutorial);
            }

            // Could be no free challenges when all slots are currently active and no more can exist
            if (freeDescriptors.Count == 0)
            {
                // The fallback draws from the whole pool, ignoring the level cap and the
                // active-type filter, so it can repeat a type that is already in a slot.
                return challengeDesciptors[UnityEngine.Random.Range(0, challengeDesciptors.Length)].Hash;
            }

            var len = freeDescriptors.Count;
            var counts = new int[len];
            int high = 0;
            int low = int.MaxValue;
            int zeroCounts = 0;

            for (int i = 0; i < len; ++i)
            {
                // The stored instance index grows by one per completion, so it acts as a count of
                // how often each free type has been played.
                var count = PlayerData.Challenges.GetInstanceIndex(freeDescriptors[i]);

                if (count == 0)
                {
                    zeroCounts++;
                }

                high = Mathf.Max(high, count);
                low = Mathf.Min(low, count);
                counts[i] = count;
            }

            // hasAllCounts is true when every free type has index 0, and hasAllNormalNonZeroCounts
            // when none of them does.
            var hasAllCounts = zeroCounts == counts.Length;
            var hasAllNormalNonZeroCounts = zeroCounts == 0;

            var probabilityPool = new List<ChallengeDesciptor>();
            for (int i = 0; i < len; ++i)
            {
                // Less-played types get more pool entries: with high 4, a type at 1 gets 4 entries
                // and one at 4 gets 1.
                var delta = high - counts[i];
                delta += 1;

                // At the Tutorial cap with mixed counts, only types played less than the
                // most-played one are added, once each, and no more of them than there are
                // unplayed types. The pool still always gets at least one entry, because an
                // unplayed type has delta high + 1.
                if (levelCap == ChallengeDifficulty.Tutorial && !hasAllCounts && !hasAllNormalNonZeroCounts)
                {
                    if (zeroCounts > 0 && delta > 1)
                    {
                        zeroCounts -= 1;
                        probabilityPool.Add(freeDescriptors[i]);
                    }
                }
                else
                {
                    // Increase chance for easier challenges to appear
                    if (freeDescriptors[i].Difficulty < ChallengeDifficulty.Medium)
                    {
                        // Below Medium the weight is squared, e.g. delta 3 becomes 9 entries, so
                        // the gap between fresh and played types widens.
                        delta *= delta;
                    }

                    for (int d = 0; d < delta; ++d)
                    {
                        probabilityPool.Add(freeDescriptors[i]);
                    }
                }
            }

            int randomIdx = UnityEngine.Random.Range(0, probabilityPool.Count);
            // At the Tutorial cap the first pool entry always wins, which follows descriptor order
            // rather than the random draw.
            if (levelCap == ChallengeDifficulty.Tutorial)
            {
                // Always show tutorial challenges first, then spread normally
                randomIdx = 0;
            }

            return probabilityPool[randomIdx].Hash;
        }

        ChallengeDifficulty GetLevelCap()
        {
            // Every threshold is checked and the last one met wins, so with caps 0, 3, 10, 20, 40,
            // 80 and 12 completions the result is difficulty 2. With thresholds out of order, a
            // later, lower one can override a higher one.
            int completedCount = PlayerData.Challenges.GetCompletedChallengesCount();
            var cap = ChallengeDifficulty.Tutorial;

            for (int i = 0; i < difficultyCaps.Length; ++i)
            {
                if (completedCount >= difficultyCaps[i])
                {
                    cap = (ChallengeDifficulty)i;
                }
            }

            return cap;
        }

        /// <summary>
        /// Starts from the difficulty's base reward and adds a bonus scaled by how high the targets
        /// sit in their ranges.
        /// </summary>
        void SetCalculatedReward(ChallengeInstance instance)
        {
            var descriptor = instance.Descriptor;
            var rewardCount = rewardBase[(int)descriptor.Difficulty];
            var targetRatio = 0.0f;

            int tcLen = instance.ActionTargetCounts.Length;
            if (tcLen > 0)
            {
                for (int i = 0; i < tcLen; ++i)
                {
                    float min = descriptor.Actions[i].TargetMin;
                    float max = descriptor.Actions[i].TargetMax;
                    var current = instance.ActionTargetCounts[i];
                    // The ratio is computed before the min/max check. When min equals max it is
                    // thrown away, so a fixed-range action adds 0 but still counts in the divisor.
                    var ratio = Mathf.Clamp01((current - min) / (max - min));

                    if (min != max)
                    {
                        targetRatio += ratio;
                    }
                }
                // Example: two actions, one at ratio 0.5 and one fixed, average 0.25. A
                // RewardCountMultiplier of 40 then adds 10 to the base.
                targetRatio /= tcLen;
            }

            // The bonus is truncated to an int before the global multiplier is applied.
            rewardCount += (int)(targetRatio * descriptor.RewardCountMultiplier);

            if (PlatformDependent.FreeToPlay)
            {
                // Free-to-play rewards are also scaled by F2PMultiplier and passed through
                // MathHelper.Round with 10. Tutorial challenges then get a flat 100 on top.
                instance.Reward = MathHelper.Round(
                    Mathf.RoundToInt(rewardCount * globalRewardCountMultiplier * F2PMultiplier()), 10);

                if (descriptor.Difficulty == ChallengeDifficulty.Tutorial)
                {
                    instance.Reward += 100;
                }
            }
            else
            {
                instance.Reward = Mathf.RoundToInt(rewardCount * globalRewardCountMultiplier);
            }
        }

        float F2PMultiplier()
        {
            var completed = (float)PlayerData.Challenges.GetCompletedChallengesCount();
            // Falls linearly from 5 at 0 completions to 2 at 50 or more, e.g. 25 completions gives
            // 3.5.
            return Mathf.Lerp(5f, 2f, Mathf.Clamp01(completed / 50f));
        }

        [ContextMenu("Finish 1")]
        void DebugFinishOne()
        {
            DebugFinishChallenges(1);
        }

        [ContextMenu("Finish 2")]
        void DebugFinishTwo()
        {
            DebugFinishChallenges(2);
        }
        [ContextMenu("Finish All")]
        void DebugFinishAll()
        {
            DebugFinishChallenges(maxActiveChallenges);
        }

        /// <summary>
        /// Finishes the first amount slots through the normal path. Already finished ones are
        /// skipped by FinishChallenge, and amounts beyond the slot count are capped.
        /// </summary>
        void DebugFinishChallenges(int amount)
        {
            for (int i = 0; i < Mathf.Min(ActiveChallenges.Length, amount); ++i)
            {
                FinishChallenge(ActiveChallenges[i]);
            }
        }
        #endregion
    }
}
