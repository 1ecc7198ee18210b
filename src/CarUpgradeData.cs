/*
 * Tracks one upgrade type's level for a car. Unlocked is how many levels are bought (0 to 5),
 * Current is the level in use (0 to Unlocked), and the pair is saved as the dotted string
 * "type.current.unlocked".
 */
using UnityEngine;

public class CarUpgradeData {
    public CarUpgradeType Type;
    public int Current;
    public int Unlocked;

    public CarUpgradeData (CarUpgradeType type) {
        Type = type;
        Current = 0;
        Unlocked = 0;
    }

    /// <summary>
    /// Parses the ToString format, e.g. "2.1.3". A non-numeric part throws a FormatException, and
    /// fewer than three parts throws IndexOutOfRangeException.
    /// </summary>
    public CarUpgradeData (string info) {
        string[] split = info.Split ('.');
        Type = (CarUpgradeType) int.Parse (split[0]);
        Current = int.Parse (split[1]);
        Unlocked = int.Parse (split[2]);
    }

    public int UpgradePrice () {
        // The price depends on how many levels are already bought, so it is the cost of the next
        // purchase.
        return Coins.UpgradePrice (Type, Unlocked);
    }

    public void Upgrade () {
        // When the equipped level is the highest one owned, a new level is bought and equipped;
        // otherwise Current just moves up to an already-owned level. At 5/5 nothing changes.
        if (NextUpgradeIsPurchase ()) {
            Unlocked = Mathf.Min (Unlocked + 1, 5);
            Current = Mathf.Min (Current + 1, Unlocked);
        } else {
            Current = Mathf.Min (Current + 1, Unlocked);
        }
    }

    public void Downgrade () {
        Current = Mathf.Max (Current - 1, 0);
    }

    public bool NextUpgradeIsPurchase () {
        return Current == Unlocked && Unlocked < 5;
    }

    public bool AtMax () {
        return Current == 5;
    }

    public bool AtMin () {
        return Current == 0;
    }

    public override string ToString () {
        return (int) Type + "." + Current + "." + Unlocked;
    }

    public static string Empty (CarUpgradeType type) {
        return (int) type + "." + 0 + "." + 0;
    }
}
