/*
 * Editor-authored asset describing one car: its model parts, customization defaults and
 * permissions, visual tweaks, unlock settings and audio event, plus a runtime-only CarStatus that
 * CarDataLibrary fills from saved data.
 */
using System;
using UnityEngine;

[CreateAssetMenu (fileName = "New CarDataObject", menuName = "REKT/New CarDataObject", order = 1)]
public class CarDataObject : ScriptableObject {

    /// <summary>
    /// CarDataLibrary's save migration builds the old position-based save keys from this value.
    /// </summary>
    [Tooltip ("What was the index of this car before Car Id was used for serialization? Set to -1 if this car is new.")]
    public int PreviousIndex = -1;

    [Header ("Identifier")]
    public string Id;

    [Header ("FBX")]
    public GameObject BodyGO;
    public GameObject BrakesGO;
    public GameObject CollisionGO;

    [Header ("Customization")]
    public string DefaultSpoilerId;
    public string DefaultStickerId;
    public string DefaultWheelId;
    public bool AllowCustomSpoiler;
    public bool AllowCustomSticker  = true;
    public CarConfig Configuration;

    [Header ("Misc")]
    public bool CanBeOnFire = true;
    public Color TrailColor;
    public float StickerScale = 1f;
    public bool HideWheels;
    public bool HideAxles;
    public float HeightOffset;

    [Header ("Unlocking")]
    public bool AvailableInSpinner;
    public string UnlockHintKey;
    public float UnlockScore = -1;
    public bool ScoreInOneRun;

    [Header ("Audio")]
    [FMODUnity.EventRef]
    public string carEventRef;

    /// <summary>
    /// Not serialized, so status is never stored in the asset and exists only after CarDataLibrary
    /// loads it from PlayerData.
    /// </summary>
    [NonSerialized]
    public CarStatus CarStatus;

    /// <summary>
    /// Multiplier ramps from 0.6 at current 0 to 3 at current == total; e.g. 5 of 10 gives 1.8.
    /// UnlockScore is truncated to int before Coins.ApplyF2PMultiplierIfNeeded, and the result is
    /// rounded with a grain of 5000.
    /// </summary>
    public int GetF2PUnlockScore (int current, int total) {
        return MathHelper.Round (Coins.ApplyF2PMultiplierIfNeeded ((int) UnlockScore, Mathf.Lerp (0.6f, 3f, (float) current / (float) total)), 5000);
    }

    /// <summary>
    /// Uses Unity object truthiness, so an unassigned or destroyed model part makes the car
    /// invalid, as does an empty Id or audio event.
    /// </summary>
    public bool IsValid () {
        bool valid = !string.IsNullOrEmpty (Id) && BodyGO && BrakesGO && CollisionGO && !string.IsNullOrEmpty (carEventRef);
        return valid;
    }
}
