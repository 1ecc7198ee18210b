/*
 * Central singleton for cars. It fronts a car catalog and a customization library loaded from
 * Resources, keeps each player's chosen car and customizations in PlayerData, and owns the list of
 * vehicles spawned in a game. Initialize must run before most members, since carModels,
 * CarCustomizationsLibrary and vehiclePrefab stay null until then. SpawnCar, RemoveCar,
 * RemoveLastSpawnedCar and RemoveVehicles change currentVehicles together with the cameras held by
 * cameraManager, so list positions and camera order move in step. Unlock, win and score methods
 * mostly hand status changes to the catalog and add rules, such as skipping cars that are already
 * available.
 */
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;




public class Car : Singleton<Car>
{
    public bool Singleplayer
    {
        get
        {
            // True only with exactly one spawned vehicle; an empty list counts as not
            // singleplayer.
            return currentVehicles != null && currentVehicles.Count == 1;
        }
    }

    public int ActiveCarCount
    {
        get
        {
            int activeCarCount = 0;
            // Entries whose Unity object was destroyed compare equal to null and are not counted,
            // so this can be lower than currentVehicles.Count.
            foreach (var vehicle in currentVehicles)
            {
                if (vehicle != null)
                    activeCarCount++;
            }
            return activeCarCount;
        }
    }

    public VehicleParent GetVehicleParent(int i = 0)
    {
        // Out-of-range indices, including negatives, log a message and return null instead of
        // throwing.
        if (i >= 0 && i < currentVehicles.Count)
        {
            return currentVehicles[i];
        }
        else
        {
            Debug.Log("Car - player " + i + " does not exist");
            return null;
        }
    }

    public int GetVehicleIndex(VehicleParent car)
    {
        // Returns -1 when the vehicle is not in the current list.
        return currentVehicles.IndexOf(car);
    }

    public string GetCarId(int index)
    {
        return carModels.GetIdFromIndex(index);
    }

    public void LogControllerAssignmentInfo()
    {
        foreach (VehicleParent vehicle in currentVehicles)
        {
            Debug.Log("Player " + vehicle.PlayerID + " controllers " + vehicle.CarInput.Player.controllers.joystickCount);
            foreach (Controller controller in vehicle.CarInput.Player.controllers.Controllers)
            {
                Debug.Log("Controller " + controller.id + " " + controller.name);
            }
        }
    }

    public CarCustomizationDataLibrary CarCustomizationsLibrary { get; private set; }

    public string SingleplayerSelectedCarId
    {
        get
        {
            return carModels.GetIdFromIndex(SingleplayerSelectedCarIndex);
        }
    }

    /// <summary>
    /// Loaded from Resources in Initialize and cloned by SpawnCar for every game car.
    /// </summary>
    private VehicleParent vehiclePrefab;

    [SerializeField]
    private CameraManager cameraManager;

    /// <summary>
    /// Spawned game vehicles. SpawnCar keeps one entry per PlayerID and replaces it in place on
    /// respawn, while DestroyCar removes entries by list position.
    /// </summary>
    private List<VehicleParent> currentVehicles = new List<VehicleParent>();
    private CarDataLibrary carModels;
    /// <summary>
    /// These flags and flipPower are read only when a car is spawned, so changing them affects the
    /// next SpawnCar call, not cars already in play.
    /// </summary>
    public bool autoShift = true;
    public bool assists = true;
    public bool stuntMode = true;
    public bool stopFlip;
    public Vector3 flipPower = new Vector3(50f, 50f, -50f);

    public int SingleplayerSelectedCarIndex
    {
        get
        {
            return GetCarIndexForPlayer(0);
        }
        set
        {
            SetCarIndexForPlayer(0, value);
        }
    }

    public void Initialize()
    {
        carModels = Resources.Load<CarDataLibrary>("CarDataLibrary");
        CarCustomizationsLibrary = Resources.Load<CarCustomizationDataLibrary>("CarCustomizationDataLibrary");

        // always unlock first car
        UnlockCar(0);
        carModels.LoadCarData();
        CarCustomizationsLibrary.Initialize();
        List<CarDataObject> cars = carModels.GetAllCarModels();
        // Only cars whose stored status is Unlocked get their default spoiler, sticker and wheels
        // unlocked.
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].CarStatus == CarStatus.Unlocked)
                UnlockDefaultCustomizations(i);
        }

        // SpawnCar clones this prefab, so Initialize has to run before any car is spawned.
        vehiclePrefab = Resources.Load<VehicleParent>("Cars/DefaultCar");
    }

    public float GetRequiredScoreToUnlock(int index)
    {
        if (carModels.CarExists(index))
        {
            return carModels.StaticCarUnlockScore(index);
        }

        // -1 marks an index the catalog does not know.
        return -1;
    }

    public void SetAllowCarSwitching(bool allow)
    {
        foreach (VehicleParent vehicle in currentVehicles)
        {
            vehicle.CarInput.AllowCarSwitch = allow;
        }
    }

    public void SetAllPlayerMarkersVisible(bool visible)
    {
        foreach (VehicleParent vehicle in currentVehicles)
        {
            vehicle.CameraController.SetAllMarkersVisible(visible);
        }
    }

    public void SetMarkerVisible(Transform target, bool visible)
    {
        foreach (VehicleParent vehicle in currentVehicles)
        {
            vehicle.CameraController.SetMarkerVisible(target, visible);
        }
    }

    public string GetCarIdForPlayer(int player)
    {
        return carModels.GetIdFromIndex(GetCarIndexForPlayer(player));
    }

    public int GetCarIndexForPlayer(int player)
    {
        // Player 0 uses the bare key and other players append their number, e.g. player 2 reads
        // SELECTED_CAR followed by "2"; a missing key yields car 0.
        string playerString = PlayerData.Keys.SELECTED_CAR;
        if (player > 0)
        {
            playerString += player;
        }

        return PlayerData.GetInt(playerString, 0);
    }

    public void SetCarIndexForPlayer(int player, int carIndex)
    {
        string playerString = PlayerData.Keys.SELECTED_CAR;
        if (player > 0)
        {
            playerString += player;
        }

        // Before Initialize the catalog is null and the count falls back to 1, so every index
        // clamps to 0.
        int totalCarCount = 1;
        if (carModels != null)
        {
            totalCarCount = carModels.TotalCarCount;
        }

        // Clamps into the catalog's range, e.g. with 10 cars an index of 12 is stored as 9 and -3
        // as 0.
        PlayerData.SetInt(playerString, Mathf.Clamp(carIndex, 0, totalCarCount - 1));
    }

    public string GetCarCustomizationId(int player, string carId, CustomizationCategory category)
    {
        // Fallback order: the library's default for the category, replaced by the car's own
        // default wheel, spoiler or sticker when set, and finally overridden by any value stored
        // in PlayerData for this player, car and category.
        string defaultCustomizationId = CarCustomizationsLibrary.GetDefaultCustomization(category).Id;
        CarDataObject carData = carModels.GetCar(carId);
        switch (category)
        {
            case CustomizationCategory.Wheels:
                if (!string.IsNullOrEmpty(carData.DefaultWheelId))
                    defaultCustomizationId = carData.DefaultWheelId;
                break;
            case CustomizationCategory.Spoiler:
                if (!string.IsNullOrEmpty(carData.DefaultSpoilerId))
                    defaultCustomizationId = carData.DefaultSpoilerId;
                break;
            case CustomizationCategory.Sticker:
                if (!string.IsNullOrEmpty(carData.DefaultStickerId))
                    defaultCustomizationId = carData.DefaultStickerId;
                break;
            default:
                break;
        }

        return PlayerData.GetString(FormatCarCustomizationKey(player, carId, category), defaultCustomizationId);
    }

    public void RandomizeAllCustomizations()
    {
        // Covers four player slots, matching the cap in AddPlayer, and writes a random item from
        // every category for every car.
        for (int p = 0; p < 4; p++)
        {
            foreach (var car in carModels.GetAllCarModels())
            {
                foreach (var category in CarCustomizationsLibrary.Categories)
                {
                    CarCustomizationDataObject item = category.Items.Random();
                    SetCarCustomizationId(p, car.Id, category.Category, item.Id);
                }
            }
        }
    }

    public void SetCarCustomizationId(int player, string carId, CustomizationCategory category, string customizationId)
    {
        PlayerData.SetString(FormatCarCustomizationKey(player, carId, category), customizationId);
    }

    private string FormatCarCustomizationKey(int player, string carId, CustomizationCategory category)
    {
        // The key is the prefix, then the player number when it is not 0, then the car ID and
        // category name. E.g. player 2, car "a" and Wheels give the prefix followed by "2aWheels",
        // while player 0 gives the prefix followed by "aWheels".
        string playerString = carId + category.ToString();
        if (player != 0)
        {
            playerString = player + playerString;
        }
        return PlayerData.Keys.CAR_CUSTOMIZATION_PREFIX + playerString;
    }

    public int FirstUnavailableCar()
    {
        return carModels.FirstUnavailableCar();
    }

    public int FirstAvailableCar(int startIndex, bool left)
    {
        return carModels.FirstAvailableCar(startIndex, left);
    }

    public bool CarIsAvailableInSpinner(int index)
    {
        return carModels.IsAvailableInSpinner(index);
    }

    public CarDataObject GetCarModelData(string id)
    {
        return carModels.GetCar(id);
    }

    public int GetCarIndex(string id)
    {
        // Returns -1 when no car has this ID.
        return carModels.GetAllCarModels().FindIndex(x => x.Id == id);
    }

    public List<CarDataObject> GetAllCarModels()
    {
        return carModels.GetAllCarModels();
    }

    public string CarName(int index)
    {
        string upgradeString = string.Empty;

        if (AllowUpgrades())
        {
            CarUpgradeData[] upgrades = PlayerData.GetCarUpgrades(GetCarId(index));

            // The shown level ends up as the lowest Current value across all upgrades, or 5 when
            // every upgrade is at max. E.g. Current values 3, 2 and 4 with none maxed: levels 0
            // and 1 pass because all values exceed them, and level 2 fails because one upgrade is
            // only 2, so the suffix is ii.
            int globalLevel = 0;
            bool allAtSameLevel = true;
            bool allMaxed = false;
            while (allAtSameLevel && !allMaxed)
            {
                int maxedUpgrades = 0;
                int currentOrHigherLevelUpgrades = 0;

                for (int u = 0; u < upgrades.Length; u++)
                {
                    if (upgrades[u].Current > globalLevel)
                        currentOrHigherLevelUpgrades++;

                    if (upgrades[u].AtMax())
                        maxedUpgrades++;
                }

                // An empty upgrade array also passes this test, since zero maxed equals zero
                // length, and shows as level v.
                if (maxedUpgrades == upgrades.Length)
                {
                    allMaxed = true;
                    globalLevel = 5;
                    break;
                }

                if (currentOrHigherLevelUpgrades != upgrades.Length)
                {
                    allAtSameLevel = false;
                    break;
                }

                globalLevel++;
            }

            // Level 0 leaves the name without a suffix; any level above 5 still shows v through
            // the default case.
            if (globalLevel > 0)
            {
                upgradeString = " " + Singleton<Localization>.Instance.LocalizationModel.GetText("carselect-car-upgrade-suffix") + " ";
                switch (globalLevel)
                {
                    case 1:
                        upgradeString += "i";
                        break;
                    case 2:
                        upgradeString += "ii";
                        break;
                    case 3:
                        upgradeString += "iii";
                        break;
                    case 4:
                        upgradeString += "iv";
                        break;
                    case 5:
                        upgradeString += "v";
                        break;
                    default:
                        upgradeString += "v";
                        break;
                }
            }
        }

        // The car ID doubles as the localization key for its display name.
        return Singleton<Localization>.Instance.CarsModel.GetText(carModels.GetCar(index).Id) + upgradeString;
    }

    public string CustomizationName(CustomizationCategory category, string id)
    {
        // Unknown IDs log a warning and return an empty string.
        CarCustomizationDataObject carCustomization = CarCustomizationsLibrary.GetCustomizations(category)
            .Where(x => x.Id == id)
            .FirstOrDefault();

        if (carCustomization != null)
            return Singleton<Localization>.Instance.CarsModel.GetText(carCustomization.Id);

        Debug.LogWarning("Car.cs - No customization data for id " + id + " in " + category);
        return string.Empty;
    }
    public string CustomizationName(CustomizationCategory category, int index)
    {
        // As in the ID-based overload, the customization ID is used as the localization key.
        CarCustomizationDataObject carCustomization = CarCustomizationsLibrary.GetCustomizations(category)[index];

        if (carCustomization != null)
            return Singleton<Localization>.Instance.CarsModel.GetText(carCustomization.Id);

        Debug.LogWarning("Car.cs - No customization data for index " + index + " in " + category);
        return string.Empty;
    }

    public bool CarExists(int index)
    {
        return carModels.CarExists(index);
    }

    public int TotalCarCount
    {
        get
        {
            return carModels.TotalCarCount;
        }
    }

    public int UnlockedCarCount
    {
        get
        {
            return carModels.UnlockedCarCount;
        }
    }

    public bool AllPreviousCarsAvailable(int index)
    {
        return carModels.AllPreviousCarsAvailable(index);
    }

    public bool PreviousCarsAvailable(int index, int amount)
    {
        return carModels.PreviousCarAvailable(index, amount);
    }

    public bool IsCarAvailable(string id)
    {
        return IsCarAvailable(carModels.GetIndexFromId(id));
    }

    public bool IsCarAvailable(int index)
    {
        // Available means Unlockable or Unlocked; any other status counts as unavailable.
        if (carModels.CarStatusEquals(index, CarStatus.Unlockable) || carModels.CarStatusEquals(index, CarStatus.Unlocked))
            return true;

        return false;
    }

    public bool IsCarUnlocked(int index)
    {
        return carModels.CarStatusEquals(index, CarStatus.Unlocked);
    }

    public bool IsCarUnlockable(int index)
    {
        return carModels.CarStatusEquals(index, CarStatus.Unlockable);
    }

    public bool CarIsCustomizable(int index)
    {
        // Returns true as soon as any category is offered for this car.
        foreach (CustomizationCategory cat in Enum.GetValues(typeof(CustomizationCategory)))
        {
            if (CarHasCustomization(cat, index))
                return true;
        }

        return false;
    }

    public bool CarHasCustomization(CustomizationCategory customizationCategory, int index)
    {
        // Wheels are customizable unless the car hides them, while stickers and spoilers need the
        // catalog to allow them; any other category is not customizable.
        switch (customizationCategory)
        {
            case CustomizationCategory.Sticker:
                return carModels.CarAllowSticker(index);
            case CustomizationCategory.Wheels:
                return !carModels.CarHidesWheels(index);
            case CustomizationCategory.Spoiler:
                return carModels.CarAllowSpoiler(index);
            default:
                return false;
        }
    }

    public string UnlockHint(int index)
    {
        string hint = carModels.CarUnlockHint(index);
        CarDataObject car = carModels.GetCar(index);

        // For cars won by a single-run score, the hint is a format string whose first placeholder
        // receives the unlock score, formatted and wrapped in red.
        if (car.ScoreInOneRun)
            return string.Format(hint, StringHelper.WrapInColor(NumberFormat.ScoreToString(car.UnlockScore), "red"));

        return hint;
    }

    public void WinCarById(string id)
    {
        WinCar(carModels.GetIndexFromId(id));
    }

    public void WinCar(int index)
    {
        // Skips cars that are already Unlockable or Unlocked, so winning only affects cars that
        // are not yet available.
        if (IsCarAvailable(index))
            return;

        carModels.WinCar(index);
    }

    public void WinNextCar()
    {
        int index = carModels.FirstUnavailableCar();
        carModels.WinCar(index);
    }

    //Returns true if a car was won, else false
    public bool WinNextCarIfScoreIsHighEnough(float score)
    {
        int index = carModels.FirstUnavailableCar();
        CarDataObject lockedCarData = carModels.GetCar(index);

        // A car is won only when one exists at that index, it can appear in the spinner, and the
        // score meets the threshold the car computes from its index and the number of spinner
        // cars.
        if (lockedCarData != null && lockedCarData.AvailableInSpinner && score >= lockedCarData.GetF2PUnlockScore(index, carModels.CarsInSpinnerCount()))
        {
            WinCar(index);
            return true;
        }

        return false;
    }

    public void CheckSingleRunScoreCars(float score)
    {
        List<CarDataObject> cars = carModels.GetAllCarModels();
        for (int i = 0; i < cars.Count; i++)
        {
            // Every qualifying car is handed to WinCar, which ignores those already available, so
            // one high score can win several cars at once.
            if (cars[i].ScoreInOneRun && score >= cars[i].UnlockScore)
            {
                WinCar(i);
            }
        }
    }

    public void UnlockCar(int index)
    {
        // Default customizations are unlocked even for a car that is already unlocked; only the
        // career stat and the status change are skipped.
        UnlockDefaultCustomizations(index);

        if (IsCarUnlocked(index))
            return;

        // Counted once per car, because already unlocked cars return above.
        Singleton<Score>.Instance.GetCareerStatsData(CareerStats.TotalCarsUnlocked).AddScore(1);
        carModels.UnlockCar(index);
    }

    public void UnlockDefaultCustomizations(int index)
    {
        CarDataObject carModel = carModels.GetCar(index);

        if (!string.IsNullOrEmpty(carModel.DefaultSpoilerId))
            CarCustomizationsLibrary.Unlock(CustomizationCategory.Spoiler, carModel.DefaultSpoilerId);

        if (!string.IsNullOrEmpty(carModel.DefaultStickerId))
            CarCustomizationsLibrary.Unlock(CustomizationCategory.Sticker, carModel.DefaultStickerId);

        if (!string.IsNullOrEmpty(carModel.DefaultWheelId))
            CarCustomizationsLibrary.Unlock(CustomizationCategory.Wheels, carModel.DefaultWheelId);
    }

    public void WinCustomization(CustomizationCategory category, CarCustomizationDataObject customization)
    {
        WinCustomizationById(category, customization.Id);
    }

    public void WinCustomizationById(CustomizationCategory category, string id)
    {
        CarCustomizationsLibrary.Unlock(category, id);

        // set new customization for currently selected car
        string selectedCarId = carModels.GetIdFromIndex(SingleplayerSelectedCarIndex);
        // Player 0 is the singleplayer slot, so the won item is equipped on the car chosen there.
        SetCarCustomizationId(0, selectedCarId, category, id);
    }

    public bool AllCarsInSpinnerOwned()
    {
        return carModels.AllCarsInSpinnerOwned();
    }

    public bool AnyUnlockable()
    {
        return carModels.AnyCarUnlockable();
    }

    public int FirstUnlockableCarIndex()
    {
        return carModels.FirstUnlockableCar();
    }

    public bool AllItemsInSpinnerOwned()
    {
        // Needs both every spinner car owned and no spinner customization still locked.
        return carModels.AllCarsInSpinnerOwned() && CarCustomizationsLibrary.TotalLockedSpinnerItems() == 0;
    }

    public void UnlockCars(CarType type)
    {
        carModels.SetCarsStatus(type, CarStatus.Unlocked);
        // Persists the catalog right after changing every car of this type.
        carModels.SaveCarData();
    }

    public void UnlockAllCustomizationInCategory(CustomizationCategory category)
    {
        CarCustomizationsLibrary.UnlockAll(category);
    }

    public int AddPlayer()
    {
        // Caps at four players and returns -1 when full; otherwise it returns the new count, e.g.
        // a count of 2 becomes 3 and 3 is returned.
        if (PlayerData.PlayerCount >= 4)
            return -1;

        PlayerData.PlayerCount++;
        return PlayerData.PlayerCount;
    }

    public void RemovePlayer()
    {
        // Never drops below one player.
        if (PlayerData.PlayerCount <= 1)
            return;

        PlayerData.PlayerCount--;
    }

    public void SpawnCar(int playerIndex)
    {
        Transform spawn = null;
        // Multiplayer uses a spawn point per player, so playerIndex must be within
        // Positions.MultiplayerSpawn; other modes share one spawn.
        if (PlayerData.SelectedMode == ModeName.Multiplayer)
        {
            spawn = Positions.MultiplayerSpawn[playerIndex];
        }
        else
        {
            spawn = Positions.CarGameSpawn;
        }

        VehicleParent car = UnityEngine.Object.Instantiate(vehiclePrefab, spawn.position, spawn.rotation);

        // PlayerID is set before the lookup below, which compares against it; the new car is not
        // yet in the list, so it cannot match itself.
        car.PlayerID = playerIndex;

        VehicleParent oldCar = currentVehicles.FirstOrDefault(v => v.PlayerID == playerIndex);

        // A new player gets an appended entry and a new camera. A returning player is replaced in
        // the same list slot, so the indices of other vehicles stay unchanged, and the existing
        // camera is reassigned.
        if (oldCar == null)
        {
            currentVehicles.Add(car);
            cameraManager.SpawnGameCamera(car);
        }
        else
        {
            currentVehicles[currentVehicles.IndexOf(oldCar)] = car;
            UnityEngine.Object.Destroy(oldCar.gameObject);
            cameraManager.AssignGameCamera(car);
        }

        car.SetGameCameraReference(cameraManager.PlayerCamera(playerIndex));

        Transmission trans = car.GetComponentInChildren<Transmission>();
        if (trans)
        {
            // The transmission follows autoShift; brakeIsReverse ends up true for automatic cars
            // and for continuous transmissions, and false for other manual ones.
            trans.automatic = autoShift;

            // brake/reverse behavior changes with auto shifting
            car.brakeIsReverse = autoShift;

            // E.g. F1 continous transmission handling defaults to not auto shifting
            if (trans is ContinuousTransmission && !autoShift)
            {
                car.brakeIsReverse = true;
            }
        }

        VehicleAssist assist = car.GetComponent<VehicleAssist>();
        if (assist)
        {
            // start car with visual assists turned on
            assist.enabled = assists;
        }

        FlipControl fc = car.GetComponent<FlipControl>();
        // With stunt mode off, flipPower is zeroed while the FlipControl component itself stays
        // enabled.
        if (fc)
        {
            // start car with stunt controls on
            fc.flipPower = stuntMode ? flipPower : Vector3.zero;

            // we want no correction, because it looks outside the game window always when a car is standing up
            fc.rotationCorrection = Vector3.zero;
            fc.stopFlip = stopFlip;
        }

        VehicleDebug vehicleDebug = car.VehicleDebug;

        if (vehicleDebug)
        {
            // The debug component keeps this spawn pose; RespawnCar resets the vehicle through
            // that component.
            vehicleDebug.SpawnPosition = spawn.position;
            vehicleDebug.SpawnRotation = spawn.rotation;
        }
    }

    public void SetupPlayerMarkers()
    {
        foreach (var vehicle in currentVehicles)
        {
            cameraManager.AddPlayerMarker(vehicle);
        }
    }

    public void RemoveLastSpawnedCar()
    {
        // The last list entry and the last game camera are taken to belong to the same player,
        // which holds while cars are appended in spawn order.
        int lastSpawnedPlayer = currentVehicles.Count - 1;
        DestroyCar(lastSpawnedPlayer);
        cameraManager.DestroyLastSpawnedGameCamera();
    }

    public void RemoveCar(int carIndex)
    {
        DestroyCar(carIndex);
        // The same index addresses both the vehicle list and the camera set.
        cameraManager.DestroyGameCamera(carIndex);
    }

    public void RespawnCar(int playerId)
    {
        // playerId is used as a position in currentVehicles, not as a PlayerID lookup.
        VehicleParent car = currentVehicles[playerId];

        // no combo is completed if the car respawned midair
        car.StuntDetect.EndStreak(false, false);

        car.CarFX.UpdateLightTrails();
        car.VehicleDebug.ResetVehicle(true);
    }

    public void DestroyCar(int playerId)
    {
        VehicleParent car = currentVehicles[playerId];
        // Removing shifts later vehicles down one position, so stored indices past this one
        // change.
        currentVehicles.Remove(car);

        UnityEngine.Object.Destroy(car.gameObject);
    }

    public void SetControl(bool enabled)
    {
        foreach (VehicleParent vehicle in currentVehicles)
        {
            vehicle.CanControl = enabled;
            // The engine sound flag is raised only on enable; disabling control leaves it as is.
            if (enabled)
            {
                vehicle.UpdateFMODEngine = true;
            }
        }
    }

    public void EndComboForCurrentVehicles()
    {
        // Unlike RespawnCar, which passes false twice, this ends streaks with both arguments true.
        foreach (VehicleParent vehicle in currentVehicles)
            vehicle.StuntDetect.EndStreak(true, true);
    }

    public void RemoveVehicles()
    {
        foreach (VehicleParent vehicle in currentVehicles)
            GameObject.Destroy(vehicle.gameObject);

        // A fresh list replaces the old one after all objects are destroyed, and the game cameras
        // are cleared along with it.
        currentVehicles = new List<VehicleParent>();
        cameraManager.DestroyAllGameCameras();
    }

    public CameraController GetPlayerCamera(int playerIndex)
    {
        return cameraManager.PlayerCamera(playerIndex);
    }

    public bool AllowUpgrades()
    {
        // Upgrades are withheld only in a multiplayer input context with the multiplayer upgrades
        // option off; outside multiplayer they are always allowed.
        if (DetectInput.PlayerInputContext == DetectInput.InputContext.Multiplayer && !PlayerData.MultiplayerUpgrades)
        {
            return false;
        }
        return true;
    }

    public bool AllowBoost()
    {
        // Same rule as AllowUpgrades, using the multiplayer boost option.
        if (DetectInput.PlayerInputContext == DetectInput.InputContext.Multiplayer && !PlayerData.MultiplayerBoost)
        {
            return false;
        }
        return true;
    }
}
