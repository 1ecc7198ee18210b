/*
 * A scene singleton that copies its inspector tuning into static properties, which other code such
 * as StuntDetect reads, and that relays stunt events from up to four players to subscribers.
 * Per-player tables keep the last amount reported for each action type. NotifyStunt can then pass
 * subscribers a delta as well as the amount, and NotifyStuntComplete drops the entry so the next
 * report starts over. Front/back flips, left/right spins and left/right rolls are also reported as
 * their Any type with the summed amount. Initialize fills the statics, localizes the stunt names
 * and creates the tables, which must exist before any notification.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using Rekt.StuntDetectors;

using Rekt.Challenges;

public class StuntManager : Singleton<StuntManager>
{
    public delegate void DoStuntDelegate(int player, ChallengeActionType type, int amount, int deltaAmount);
    public DoStuntDelegate OnStunt;

    public delegate void OnRektDelegate(int player);
    public OnRektDelegate OnRekt;

    public delegate void OnResetDelegate(int player, ChallengeCondition type);
    public OnResetDelegate OnReset;

    public delegate void OnStuntCompleteDelegate(int player, ChallengeActionType type);
    public OnStuntCompleteDelegate OnStuntComplete;

    #region Serialized
    public bool detectDrift;
    public float driftScoreRate;
    public bool detectGrind;
    public float grindScoreRate;
    public bool detectJump;
    public float jumpScoreRate;
    public bool detectFlips;
    public float flipScoreRate;
    public bool detectWheels;
    public float wheelScoreRate;
    public float bigAirMultiplier;
    public float invertedMultiplier;
    public float fakieMultiplier;
    public float driftConnectDelay;
    public float driftBoostAdd;
    public float jumpBoostAdd;
    public Stunt[] stunts;
    #endregion

    #region Static

    public static bool DetectDriftStatic { get; private set; }
    public static float DriftScoreRateStatic { get; private set; }

    public static bool DetectGrindStatic { get; private set; }
    public static float GrindScoreRateStatic { get; private set; }

    public static bool DetectJumpStatic { get; private set; }
    public static float JumpScoreRateStatic { get; private set; }

    public static bool DetectFlipsStatic { get; private set; }
    public static float FlipScoreRateStatic { get; private set; }

    public static bool DetectWheelsStatic { get; private set; }
    public static float WheelScoreRateStatic { get; private set; }

    public static float BigAirMultiplierStatic { get; private set; }
    public static float InvertedMultiplierStatic { get; private set; }
    public static float FakieMultiplierStatic { get; private set; }

    public static float DriftConnectDelayStatic { get; private set; }
    public static float DriftBoostAddStatic { get; private set; }
    public static float JumpBoostAddStatic { get; private set; }

    public static Stunt[] StuntsStatic { get; private set; }
    #endregion

    /// <summary>
    /// One dictionary per player index from 0 to 3, keyed by the action type as an int. The entries
    /// are null until ClearStuntAmountTables runs.
    /// </summary>
    static Dictionary<int, int>[] stuntAmountTables = new Dictionary<int, int>[4];
    static bool showLogs = false;

    /// <summary>
    /// A fresh array is allocated, so every player's stored amounts are discarded.
    /// </summary>
    public static void ClearStuntAmountTables()
    {
        stuntAmountTables = new Dictionary<int, int>[4];

        for (int i = 0; i < stuntAmountTables.Length; i++)
        {
            stuntAmountTables[i] = new Dictionary<int, int>();
            stuntAmountTables[i].Clear();
        }
    }

    /// <summary>
    /// The delta is computed and stored before subscribers are called. The matching Any type is
    /// then reported through this same method. An Any type maps to Unknown in ConvertToAnyType, so
    /// that recursion stops after one level.
    /// </summary>
    public static void NotifyStunt(int player, ChallengeActionType type, int amount)
    {
        var deltaAmount = GetSetDeltaAmount(player, type, amount);

        if (showLogs && type != ChallengeActionType.DoDrift && type != ChallengeActionType.JumpHeight && type != ChallengeActionType.JumpDistance)
            Debug.Log("NotifyStunt " + type + ", amount: " + amount + ", delta: " + deltaAmount);


        if (Instance.OnStunt != null)
            Instance.OnStunt(player, type, amount, deltaAmount);

        HandleDoAnyStunts(player, type);
    }

    public static void NotifyStuntComplete(int player, ChallengeActionType type)
    {
        if (showLogs)
            Debug.Log("DoCompleteStunt: " + type);

        // Removing the entry makes the next NotifyStunt for this type report its full amount as
        // the delta.
        if (stuntAmountTables[player].ContainsKey((int)type))
            stuntAmountTables[player].Remove((int)type);

        // In tutorial mode a completed DoDarkSlide unlocks the "skateboard" car if it is not yet
        // available.
        if (PlayerData.SelectedMode == ModeName.Tutorial)
        {
            if (type == ChallengeActionType.DoDarkSlide && !Singleton<Car>.Instance.IsCarAvailable("skateboard"))
                Singleton<Car>.Instance.WinCarById("skateboard");
        }

        if (Instance.OnStuntComplete != null)
            Instance.OnStuntComplete(player, type);

        // The Any type is completed only while it has a stored entry, that is, after it was
        // reported and not yet completed.
        HandleCompleteAnyStunts(player, type);
    }

    /// <summary>
    /// Each of these three methods raises OnReset with its own ChallengeCondition.
    /// </summary>
    public static void NotifyLandOnWheels(int player)
    {
        if (showLogs)
            Debug.Log("NotifyLandOnWheels");

        if (Instance.OnReset != null)
            Instance.OnReset(player, ChallengeCondition.LandOnWheels);
    }

    public static void NotifyEndOfStreak(int player)
    {
        if (showLogs)
            Debug.Log("NotifyEndOfStreak");

        if (Instance.OnReset != null)
            Instance.OnReset(player, ChallengeCondition.EndOfStreak);
    }

    public static void NotifyRekt(int player)
    {
        if (showLogs)
            Debug.Log("NotifyRekt player = " + player);

        // Every wreck adds 1 to the career TotalWrecks stat before the events are raised.
        Score.Instance.GetCareerStatsData(CareerStats.TotalWrecks).AddScore(1);

        if (Instance.OnRekt != null)
            Instance.OnRekt(player);

        if (Instance.OnReset != null)
            Instance.OnReset(player, ChallengeCondition.Rekt);
    }

    /// <summary>
    /// The static copies are what the detector code reads, so they take effect only after this
    /// call.
    /// </summary>
    public void Initialize()
    {
        DetectDriftStatic = detectDrift;
        DriftScoreRateStatic = driftScoreRate;
        BigAirMultiplierStatic = bigAirMultiplier;
        InvertedMultiplierStatic = invertedMultiplier;
        FakieMultiplierStatic = fakieMultiplier;

        DetectGrindStatic = detectGrind;
        GrindScoreRateStatic = grindScoreRate;

        DriftConnectDelayStatic = driftConnectDelay;
        DriftBoostAddStatic = driftBoostAdd;

        DetectJumpStatic = detectJump;
        JumpScoreRateStatic = jumpScoreRate;

        DetectFlipsStatic = detectFlips;
        FlipScoreRateStatic = flipScoreRate;

        DetectWheelsStatic = detectWheels;
        WheelScoreRateStatic = wheelScoreRate;

        JumpBoostAddStatic = jumpBoostAdd;

        foreach (var stunt in stunts)
        {
            stunt.localizedName = Localization.Instance.StuntsModel.GetText(stunt.localizationKey);
            stunt.localizedBigAirAdjective = Localization.Instance.StuntsModel.GetText("adjective-high");
            stunt.localizedFakieAdjective = Localization.Instance.StuntsModel.GetText("adjective-fakie");
            stunt.localizedInvertedAdjective = Localization.Instance.StuntsModel.GetText("adjective-inverse");
        }

        StuntsStatic = stunts;

        Localization.Instance.OnPlatformChanged += OnPlatformChanged;
        ClearStuntAmountTables();
    }

    /// <summary>
    /// Localization.Exists is checked before Localization.Instance is touched.
    /// </summary>
    void OnDestroy()
    {
        if (Localization.Exists)
            Localization.Instance.OnPlatformChanged -= OnPlatformChanged;
    }

    /// <summary>
    /// The same four texts as in Initialize are fetched again, so the stunt names follow the new
    /// platform.
    /// </summary>
    void OnPlatformChanged(Localization.Platform platform)
    {
        foreach (var stunt in stunts)
        {
            stunt.localizedName = Localization.Instance.StuntsModel.GetText(stunt.localizationKey);
            stunt.localizedBigAirAdjective = Localization.Instance.StuntsModel.GetText("adjective-high");
            stunt.localizedFakieAdjective = Localization.Instance.StuntsModel.GetText("adjective-fakie");
            stunt.localizedInvertedAdjective = Localization.Instance.StuntsModel.GetText("adjective-inverse");
        }
    }

    static void HandleCompleteAnyStunts(int player, ChallengeActionType type)
    {
        int amount = 0;

        ChallengeActionType anyType = ConvertToAnyType(player, type, out amount);

        if (anyType != ChallengeActionType.Unknown)
        {
            if (stuntAmountTables[player].ContainsKey((int)anyType))
            {
                NotifyStuntComplete(player, anyType);
            }
        }
    }

    static void HandleDoAnyStunts(int player, ChallengeActionType type)
    {
        int amount = 0;

        ChallengeActionType anyType = ConvertToAnyType(player, type, out amount);

        if (anyType != ChallengeActionType.Unknown)
        {
            NotifyStunt(player, anyType, amount);
        }
    }

    /// <summary>
    /// Example: with DoFlipFront stored at 1 and DoFlipBack at 2, either flip type returns
    /// DoFlipAny with amount 3. If DoFlipAny was last stored at 2, the delta sent is 1. Types
    /// outside these pairs return Unknown with amount 0.
    /// </summary>
    static ChallengeActionType ConvertToAnyType(int player, ChallengeActionType type, out int amount)
    {
        switch (type)
        {
            case ChallengeActionType.DoFlipFront:
            case ChallengeActionType.DoFlipBack:

                int flipAmount = 0;
                int otherFlipAmount = 0;

                stuntAmountTables[player].TryGetValue((int)ChallengeActionType.DoFlipFront, out flipAmount);
                stuntAmountTables[player].TryGetValue((int)ChallengeActionType.DoFlipBack, out otherFlipAmount);
                amount = flipAmount + otherFlipAmount;

                return ChallengeActionType.DoFlipAny;

            case ChallengeActionType.DoSpinLeft:
            case ChallengeActionType.DoSpinRight:

                int spinAmount = 0;
                int otherSpinAmount = 0;

                stuntAmountTables[player].TryGetValue((int)ChallengeActionType.DoSpinLeft, out spinAmount);
                stuntAmountTables[player].TryGetValue((int)ChallengeActionType.DoSpinRight, out otherSpinAmount);
                amount = spinAmount + otherSpinAmount;

                return ChallengeActionType.DoSpinAny;

            case ChallengeActionType.DoRollLeft:
            case ChallengeActionType.DoRollRight:

                int rollAmount = 0;
                int otherRollAmount = 0;

                stuntAmountTables[player].TryGetValue((int)ChallengeActionType.DoRollLeft, out rollAmount);
                stuntAmountTables[player].TryGetValue((int)ChallengeActionType.DoRollRight, out otherRollAmount);
                amount = rollAmount + otherRollAmount;

                return ChallengeActionType.DoRollAny;

            default:
                amount = 0;
                return ChallengeActionType.Unknown;
        }
    }

    /// <summary>
    /// Amounts are treated as running totals, and the new amount is always stored. Example: a
    /// previous 3 and a new 5 return 2. A new 2 after 5 returns 0 and stores 2. A type with no
    /// entry returns its whole amount.
    /// </summary>
    static int GetSetDeltaAmount(int player, ChallengeActionType type, int amount)
    {
        int previousAmount = 0;

        if (stuntAmountTables[player].TryGetValue((int)type, out previousAmount))
        {
            stuntAmountTables[player][(int)type] = amount;

            return Mathf.Max(0, amount - previousAmount);
        }
        else
        {
            stuntAmountTables[player].Add((int)type, amount);

            return amount;
        }
    }
}
