/*
 * Holds the game's coin economy: pack sizes, spin, level, upgrade and challenge prices and
 * payouts, most of which check PlatformDependent.FreeToPlay on every read, so they follow that
 * flag if it changes. The balance itself lives in PlayerData.CoinAmount, and Amount wraps it so
 * that every write, including those made by Add and Remove, raises OnCoinsUpdated. Spin payouts
 * and free-coin amounts are derived from SPIN_PRICE, so changing that price rescales them too.
 */
using System;
using UnityEngine;

public class Coins
{
    public static int COIN_PACK_SMALL { get { return 25000; } }
    public static int COIN_PACK_MEDIUM { get { return 60000; } }
    public static int COIN_PACK_LARGE { get { return 100000; } }
    public static int STARTERPACK_COINS { get { return 25000; } }

    public static string[] STARTERPACK_CARS = new string[]{ "cabbie", "hotrod" };

    public static int SPIN_PRICE
    {
        get { return PlatformDependent.FreeToPlay ? 2000 : 1000; }
    }

    public static int COIN_START_AMOUNT
    {
        // Outside free-to-play the start balance is half a spin, 1000 / 2 = 500.
        get { return PlatformDependent.FreeToPlay ? 0 : SPIN_PRICE / 2; }
    }

    public static int CHALLENGE_SKIP_PRICE
    {
        get { return PlatformDependent.FreeToPlay ?  100 : 50; }
    }

    /// <summary>
    /// Free-to-play gives 2000 * 0.5 = 1000 coins here and 2000 in the shop; otherwise 500 and
    /// 1000.
    /// </summary>
    public static int FREE_COINS_AMOUNT { get { return Mathf.RoundToInt (SPIN_PRICE * 0.5f); } }
    public static int FREE_COINS_SHOP_AMOUNT { get { return Mathf.RoundToInt (SPIN_PRICE * 1.0f); } }
    public static int FREE_COINS_TIMEOUT_MINUTES = 10;
    public static int FREE_COINS_SHOP_TIMEOUT_MINUTES = 720;

    public static int SPIN_CARS_AMOUNT 
    { 
        get { return PlatformDependent.FreeToPlay? 2 : 1; } 
    }
    public static int SPIN_CUSTOMIZATIONS_AMOUNT
    {
        get { return PlatformDependent.FreeToPlay? 6 : 5; }
    }
    public static int SPIN_COINS_AMOUNT
    {
        get { return PlatformDependent.FreeToPlay? 2 : 4; }
    }
        
    public static float SPIN_CAR_CHANCE { get { return PlatformDependent.FreeToPlay? 0.02f : 0.2f; } }
    /// <summary>
    /// Outside free-to-play this chance reuses the 0.6 value of F2P_CAR_SCORE_MULTIPLIER_START, so
    /// editing that constant also changes this chance.
    /// </summary>
    public static float SPIN_CUSTOMIZATION_CHANCE { get { return PlatformDependent.FreeToPlay? 0.5f : Coins.F2P_CAR_SCORE_MULTIPLIER_START; }  }   
    /// <summary>
    /// Both branches match, so the tiers are half, one and two spin prices: 1000, 2000 and 4000 in
    /// free-to-play, 500, 1000 and 2000 otherwise.
    /// </summary>
    public static int SPIN_COINS_LOW { get { return PlatformDependent.FreeToPlay ? SPIN_PRICE/2 : SPIN_PRICE/2; } }
    public static int SPIN_COINS_MEDIUM { get { return PlatformDependent.FreeToPlay ? SPIN_PRICE : SPIN_PRICE; } }
    public static int SPIN_COINS_HIGH { get { return PlatformDependent.FreeToPlay ? SPIN_PRICE*2 : SPIN_PRICE*2; } }
    public static float SPIN_COINS_MEDIUM_CHANCE { get { return PlatformDependent.FreeToPlay? 0.5f : 0.75f; } }
    public static float SPIN_COINS_HIGH_CHANCE { get { return PlatformDependent.FreeToPlay? 0.1f : 0.5f; } }

    public const float F2P_CAR_SCORE_MULTIPLIER_START = 0.6f;
    public const float F2P_CAR_SCORE_MULTIPLIER_END = 3.0f;
    public const float F2P_CHALLENGE_REWARD_MULTIPLIER_START = 5.0f;
    public const float F2P_CHALLENGE_REWARD_MULTIPLIER_END = 2.0f;
    public const float F2P_CHALLENGE_TUTORIAL_BONUS = 100;

    /// <summary>
    /// Indexed by upgrade level, one entry per level from 0 to 4.
    /// </summary>
    private static int[] upgradePrices_f2p = { 500, 1000, 2000, 4000, 8000};
    private static int[] upgradePrices = { 50, 200, 500, 700, 1000};

    public static float Challenges_Needed_For_Complete = 120f;

    public static Action OnCoinsUpdated;

    public static int Amount
    {
        get { return PlayerData.CoinAmount; }
        set
        {
            PlayerData.CoinAmount = value;

            // The event fires only when something has subscribed; with no listeners the write
            // still goes through.
            if (OnCoinsUpdated != null)
            {
                Coins.OnCoinsUpdated();
            }
        }
    }
    /// <summary>
    /// Levels not listed here, and any new enum values, cost 0.
    /// </summary>
    public static int LevelPrice (LevelName lvl)
    {
        switch (lvl)
        {
            case LevelName.SkatePark:
                return PlatformDependent.FreeToPlay ?  20000 : 2000;
            case LevelName.City:
                return PlatformDependent.FreeToPlay ?  30000 : 2000;
            case LevelName.Techtropolis:
                return PlatformDependent.FreeToPlay ?  40000 : 2000;
        }
        return 0;
    }

    public static int UpgradePrice(CarUpgradeType type, int level)
    {
        // The level is clamped into the table, so in free-to-play level 7 reads index 4 (8000) and
        // level -1 reads index 0 (500).
        return PlatformDependent.FreeToPlay ? upgradePrices_f2p[Mathf.Clamp (level, 0, upgradePrices_f2p.Length-1)] :  upgradePrices [ Mathf.Clamp (level, 0, upgradePrices.Length-1)];
    }

    public static void Add (int amount)
    {
        // No upper bound or sign check is applied; a negative amount lowers the balance without
        // the zero floor that Remove applies.
        Amount += amount;
    }

    public static void Remove (int amount)
    {
        // The balance floors at zero instead of refusing, so removing 500 from 300 leaves 0;
        // callers that must refuse a purchase check HasEnough first.
        if (Amount - amount < 0)
        {
            Amount = 0;
        }
        else
        {
            Amount -= amount;
        }
    }

    public static bool HasEnough (int amount)
    {
        return Amount >= amount;
    }

    public static int ApplyF2PMultiplierIfNeeded(int amount, float multiplier)
    {
        if (PlatformDependent.FreeToPlay)
        {
            // The result is floored, so 7 coins with a 0.6 multiplier give 4, not 4.2.
            return Mathf.FloorToInt(amount*multiplier);
        }

        return amount;
    }

    public static int GetSpinCoinAmount (SpinnerCoinAmount amount)
    {
        switch (amount)
        {
            case SpinnerCoinAmount.Low:
                return SPIN_COINS_LOW;

            case SpinnerCoinAmount.Medium:
                return SPIN_COINS_MEDIUM;

            case SpinnerCoinAmount.High:
                return SPIN_COINS_HIGH;
        }

        // Any value outside the three tiers pays nothing.
        return 0;
    }
}
