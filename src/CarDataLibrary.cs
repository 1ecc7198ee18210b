/*
 * Keeps the ordered, editor-authored list of car assets and answers position-based questions about
 * lock status, spinner membership and per-car feature flags. A car's index is its position in the
 * list. Most per-index lookups go through CarExists, so an out-of-range index or an incomplete
 * entry reads as false, null or an empty string rather than throwing. Status is held at runtime on
 * each CarDataObject and saved per car Id through PlayerData. LoadCarData first runs two one-time
 * migrations of older save formats, then reads every status; SaveCarData, WinCar and UnlockCar
 * write statuses back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityToolbag;

[CreateAssetMenu (fileName = "CarDataLibrary", menuName = "REKT/CarDataLibrary", order = 1)]
public class CarDataLibrary : ScriptableObject {

    [Reorderable]
    [SerializeField] private List<CarDataObject> cars;

    /// <summary>
    /// Bounds of the eased unlock-score curve in ApplyUnlockCriteria; the first spinner car sits at
    /// step 0 and so starts from the lowest value.
    /// </summary>
    private readonly float lowestCarRequirement  = 5000;
    private readonly float highestCarRequirement = 6000000;
    
    /// <summary>
    /// FindIndex returns -1 when no car has this status.
    /// </summary>
    public int FirstUnavailableCar () {
        return cars.FindIndex (x => x.CarStatus == CarStatus.Locked);
    }
    
    public int FirstUnlockableCar () {
        return cars.FindIndex (x => x.CarStatus == CarStatus.Unlockable);
    }

    /// <summary>
    /// Finds the nearest Unlocked car on one side of startIndex and skips startIndex itself.
    /// leftIndex is overwritten on each match, so it ends as the closest unlocked car below
    /// startIndex; rightIndex keeps only the first match above it.
    /// </summary>
    public int FirstAvailableCar (int startIndex, bool left) {
        int leftIndex  = -1;
        int rightIndex = -1;

        for (int i = 0; i < cars.Count; i++) {
            if (i < startIndex) {
                if (cars[i].CarStatus == CarStatus.Unlocked) {
                    leftIndex = i;
                }
            } else if (i > startIndex && rightIndex == -1 && cars[i].CarStatus == CarStatus.Unlocked) {
                rightIndex = i;
            }
        }

        if (left) {
            // With nothing to the left, the search wraps by recursing from cars.Count, which
            // returns the last unlocked car in the list. The startIndex == cars.Count guard stops
            // a second recursion, so -1 comes back when no car is unlocked. Example: 4 cars
            // unlocked at 1 and 3, start 1 going left gives leftIndex -1, then the search from 4
            // returns 3.
            return leftIndex != -1 || startIndex == cars.Count ? leftIndex : FirstAvailableCar (cars.Count, true);
        }

        // Mirror of the left case: recursing from -1 wraps to the first unlocked car in the list.
        return rightIndex != -1 || startIndex == -1 ? rightIndex : FirstAvailableCar (-1, false);
    }

    /// <summary>
    /// True when no car before index is Locked; index 0 or below skips the loop and returns true.
    /// CarStatusEquals is false for invalid entries, so those never count as locked.
    /// </summary>
    public bool AllPreviousCarsAvailable (int index) {
        bool allprevious = true;
        for (int i = 0; i < index; i++) {
            if (CarStatusEquals (i, CarStatus.Locked)) {
                allprevious = false;
                break;
            }
        }

        return allprevious;
    }

    /// <summary>
    /// Checks if the previous car (the one left from this one) is available.
    /// </summary>
    public bool PreviousCarAvailable(int index, int amount)
    {
        // Checks every car below index - amount, not only a single car; e.g. index 7 and amount 2
        // checks cars 0 to 4. The clamp keeps negative results at 0, which returns true.
        int firstLeftCar = Mathf.Clamp(index - amount, 0, TotalCarCount);

        return AllPreviousCarsAvailable(firstLeftCar);
    }

    public bool AllCarsInSpinnerOwned () {
        System.Predicate<CarDataObject> unlocked = (x => x.AvailableInSpinner && (x.CarStatus == CarStatus.Unlockable || x.CarStatus == CarStatus.Unlocked));
        System.Predicate<CarDataObject> all      = (x => x.AvailableInSpinner);

        // True when every spinner car is Unlockable or Unlocked, and also true when there are no
        // spinner cars (0 == 0).
        return cars.FindAll (unlocked).Count == cars.FindAll (all).Count;
    }

    public bool AnyCarUnlockable () {
        return cars.Find (x => x.CarStatus == CarStatus.Unlockable) != null;
    }

    public int TotalCarCount {
        get { return cars.Count; }
    }

    public int UnlockedCarCount {
        get { return cars.FindAll (x => x.CarStatus == CarStatus.Unlocked).Count; }
    }
    
    public int CarsInSpinnerCount () {
        return cars.FindAll (x => x.AvailableInSpinner).Count;
    }

    /// <summary>
    /// Counts the same cars as CarsInSpinnerCount; ApplyUnlockCriteria uses it as the denominator
    /// of the curve step.
    /// </summary>
    public int DynamicUnlockScoreCarAmount () {
        return cars.FindAll (x => x.AvailableInSpinner).Count;
    }

    public float StaticCarUnlockScore (int index) {
        // Passes the list index, not the car's position among spinner cars, as the point on the
        // 0.6–3 multiplier ramp, with the spinner count as the total.
        return cars[index].GetF2PUnlockScore (index, CarsInSpinnerCount ());
    }

    public bool IsAvailableInSpinner (int index) {
        return cars[index].AvailableInSpinner;
    }

    public bool CarExists (int index) {
        return index >= 0 && index < cars.Count ? cars[index].IsValid () : false;
    }

    public List<CarDataObject> GetAllCarModels () {
        // Returns the list object itself, so changes a caller makes to it change the library.
        return cars;
    }

    /// <summary>
    /// First migration: old saves keyed flags by list position, "carUnlocked"/"carWon" plus
    /// PreviousIndex. If either flag is set, a "carWon_" + Id flag is written, and both old keys
    /// are deleted either way. Cars with PreviousIndex -1 look up keys ending in -1.
    /// </summary>
    public void TurnIndexToIdentifiersSave () {
        for (int i = 0; i < cars.Count; i++)
        {
            string previousUnlockOldKey = "carUnlocked" + cars[i].PreviousIndex;
            string previousWinOldKey    = "carWon"      + cars[i].PreviousIndex;
            
            if (PlayerData.GetBool (previousUnlockOldKey) || PlayerData.GetBool (previousWinOldKey))
            {
                PlayerData.SetBool ("carWon_" + cars[i].Id, true); 
            }
            
            PlayerData.DeleteKey (previousUnlockOldKey);
            PlayerData.DeleteKey (previousWinOldKey);

            // The flag is set inside the loop, so with an empty car list it stays false and the
            // migration runs again on the next load.
            PlayerData.Cars_ConvertedToIndentifierSaving = true;
        }
    }

    /// <summary>
    /// Second migration: turns each per-Id "carWon_" flag into an Unlocked status, then deletes the
    /// flag.
    /// </summary>
    public void TurnToIdentifierStatusSave ()
    {
        for (int i = 0; i < cars.Count; i++)
        {
            string previousWinIdentKey = "carWon_" + cars[i].Id;

            if (PlayerData.GetBool (previousWinIdentKey))
            {
                PlayerData.SetCarStatus (cars[i].Id, CarStatus.Unlocked);
            }
            
            PlayerData.DeleteKey (previousWinIdentKey);
            
            PlayerData.Cars_ConvertedToStatusSaving = true;
        }
    }

    public void LoadCarData () {
        // Order matters, because the first migration writes the "carWon_" keys that the second one
        // consumes.
        if (!PlayerData.Cars_ConvertedToIndentifierSaving) { TurnIndexToIdentifiersSave (); }
        if (!PlayerData.Cars_ConvertedToStatusSaving) { TurnToIdentifierStatusSave (); }

        for (int i = 0; i < cars.Count; i++) {
            // Overwrites every car's in-memory status with the saved one.
            cars[i].CarStatus = PlayerData.GetCarStatus (cars[i].Id);
        }
    }

    public CarDataObject GetCar (string id) {
        // Returns null when no car has this Id.
        return cars.Find (x => x.Id == id);
    }
    
    public CarDataObject GetCar (int index) {
        return CarExists (index) ? cars[index] : null;
    }

    public void SaveCarData () {
        for (int i = 0; i < cars.Count; i++) {
            PlayerData.SetCarStatus (cars[i].Id, cars[i].CarStatus);
        }
    }

    public int GetIndexFromId (string id) {
        return cars.FindIndex (x => x.Id == id);
    }

    public string GetIdFromIndex (int index) {
        return cars[index].Id;
    }

    /// <summary>
    /// Winning only makes a car Unlockable, not Unlocked, and saves it at once. An invalid index is
    /// ignored.
    /// </summary>
    public void WinCar (int index) {
        if (CarExists (index)) {
            cars[index].CarStatus = CarStatus.Unlockable;
            PlayerData.SetCarStatus (cars[index].Id, cars[index].CarStatus);
        }
    }

    public void UnlockCar (int index) {
        if (CarExists (index)) {
            cars[index].CarStatus = CarStatus.Unlocked;
            PlayerData.SetCarStatus (cars[index].Id, cars[index].CarStatus);
        }
    }

    public bool CarStatusEquals(int index, CarStatus status)
    {
        return (CarExists(index)) ? cars[index].CarStatus == status : false;
    }

    public bool CarHidesWheels(int index)
    {
        return CarExists(index) ? cars[index].HideWheels : false;
    }

    public bool CarAllowSpoiler(int index)
    {
        return CarExists(index) ? cars[index].AllowCustomSpoiler : false;
    }

    public bool CarAllowSticker(int index)
    {
        return CarExists(index) ? cars[index].AllowCustomSticker : false;
    }

    /// <summary>
    /// Gives an empty string, not a lookup, for a missing or invalid car.
    /// </summary>
    public string CarUnlockHint (int index) {
        return CarExists (index) ? Singleton<Localization>.Instance.LocalizationModel.GetText (cars[index].UnlockHintKey) : string.Empty;
    }

    /// <summary>
    /// Changes the status of very car if it's available.
    /// </summary>
    public void SetCarsStatus (CarType type, CarStatus status) {
        // Only raises statuses: a car changes only when its current status orders below the
        // requested one, so nothing is lowered. All affects every car, Spinner only spinner cars,
        // Special only non-spinner cars, and any other type does nothing. Nothing is saved here;
        // SaveCarData must follow for the change to persist.
        switch (type) {
            case CarType.All: {
                    foreach (CarDataObject car in cars) {
                        if (car.CarStatus < status) {
                            car.CarStatus = status;
                        }
                    }

                    break;
                }
            case CarType.Spinner: {
                    foreach (CarDataObject car in cars) {
                        if (car.CarStatus < status) {
                            if (car.AvailableInSpinner) {
                                car.CarStatus = status;
                            }
                        }
                    }

                    break;
                }
            case CarType.Special: {
                    foreach (CarDataObject car in cars) {
                        if (car.CarStatus < status) {
                            if (!car.AvailableInSpinner) {
                                car.CarStatus = status;
                            }
                        }
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Editor context-menu action that writes UnlockScore into spinner cars only. The n-th spinner
    /// car gets step n/amount, so steps run from 0 up to (amount-1)/amount and never reach 1; e.g.
    /// 4 spinner cars give 0, 0.25, 0.5 and 0.75. The eased value is rounded with a grain of 10000,
    /// 50000 or 100000 depending on its size, so costlier cars get coarser scores.
    /// </summary>
    [ContextMenu ("Apply Unlock Scores")]
    void ApplyUnlockCriteria () {
        int amount = DynamicUnlockScoreCarAmount ();
        int spinnerIndex = 0;

        for (int i = 0; i < cars.Count; i++) {
            if (cars[i].AvailableInSpinner) {
                // This runs only after a spinner car is found, so amount is at least 1 here.
                float normalizedValue = 1f / amount;
                float step            = normalizedValue * spinnerIndex++;
                float value           = EasingFunction.EaseInQuad (lowestCarRequirement, highestCarRequirement, step);

                if(value < 100000) {
                    cars[i].UnlockScore = MathHelper.Round (Mathf.CeilToInt (value), 10000);
                }
                else if(value < 1000000) {
                    cars[i].UnlockScore = MathHelper.Round (Mathf.CeilToInt (value), 50000);
                }
                else {
                    cars[i].UnlockScore = MathHelper.Round (Mathf.CeilToInt (value), 100000);
                }
            }
        }
    }
}
