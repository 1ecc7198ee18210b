/*
 * Swaps the vehicle shown in the car selector between models and applies their customizations,
 * materials, effects and handling values. Car and customization data come from Singleton<Car>:
 * NextCar, PreviousCar, ChangeCarTo and the context-menu debug methods pick an index, and
 * SetCarModel rebuilds meshes, colliders, particles and wheel options from that car's data.
 * ChangeCarTo first knocks the current car away with physics impulses, and a coroutine swaps the
 * model after a short delay. ApplyConfig copies a CarConfig into a new instance and pushes its
 * values into the motor, steering, suspension and wheel components. Blackout gives a locked car a
 * separate material.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(VehicleParent))]
public class VehicleChanger : MonoBehaviour
{
    [Header("Materials")]
    [SerializeField]
    private Material defaultMaterial;

    [SerializeField]
    private Material blackoutMaterial;

    [Header("Meshes")]
    [SerializeField]
    private MeshFilter bodyMesh;

    [SerializeField]
    private MeshFilter stickerMesh;

    [SerializeField]
    private MeshFilter spoilerMesh;

    [SerializeField]
    private MeshFilter brakeLightsMesh;

    [Header("Colliders")]
    [SerializeField]
    private MeshCollider colUnder;

    [SerializeField]
    private MeshCollider colFront;

    [SerializeField]
    private MeshCollider colMid;

    [SerializeField]
    private MeshCollider colRear;

    /// <summary>
    /// Builds a new four-element array on every read, ordered under, front, mid, rear, so callers
    /// may change it without touching the fields.
    /// </summary>
    public MeshCollider[] AllColliders
    {
        get { return new MeshCollider[] { colUnder, colFront, colMid, colRear }; }
    }

    [Header("Renderers")]
    [SerializeField]
    private Renderer bodyRenderer;

    [SerializeField]
    private Renderer[] wheelRenderer;

    [Header("Particles")]
    [SerializeField]
    private GameObject lightTrailTemplate;

    [SerializeField]
    private GameObject exhaustParticlesTemplate;

    [SerializeField]
    private ParticleSystem slipstreamParticles;

    /// <summary>
    /// Clones of lightTrailTemplate, one per "achterlicht" child of the current body; SetCarModel
    /// destroys and refills this array.
    /// </summary>
    private GameObject[] lightTrails;
    /// <summary>
    /// Clones of exhaustParticlesTemplate, one per "uitlaat" child of the current body; SetCarModel
    /// destroys and refills this array.
    /// </summary>
    private GameObject[] exhaustParticles;

    [Header("Customization Parents")]
    [SerializeField]
    private Transform spoilerParent;

    [SerializeField]
    private Transform stickerParent;

    private VehicleParent vp;
    /// <summary>
    /// RandomCarDebug does nothing while this is false.
    /// </summary>
    private bool readyForChange = false;
    /// <summary>
    /// Index of the car model now shown; SetCarModel resets it from the car id, so it follows
    /// whichever method changed the car last.
    /// </summary>
    private int currentCarModelIndex = 0;
    /// <summary>
    /// Separate cursor for the debug stepping methods, so context-menu browsing does not move
    /// currentCarModelIndex directly.
    /// </summary>
    private int currentDebugCarIndex = 0;

    /// <summary>
    /// Raised with the car id at the end of SetCarModel, after meshes, effects and displace parts
    /// are set up.
    /// </summary>
    public System.Action<string> OnVehicleChanged;

    /// <summary>
    /// The working config; ApplyConfig replaces it with a fresh ScriptableObject each time it runs
    /// with a non-null config.
    /// </summary>
    public CarConfig CurrentConfig;

    public bool CarIsAvailable => Singleton<Car>.Instance.IsCarUnlocked(currentCarModelIndex);

    /// <summary>
    /// Returns null when no brake-light MeshFilter is assigned, using Unity's object-to-bool check.
    /// </summary>
    public GameObject Brakelights => brakeLightsMesh ? brakeLightsMesh.gameObject : null;

    private void Awake()
    {
        vp = GetComponent<VehicleParent>();
    }

    public bool IsFrontCollider(Collider col)
    {
        return col == colFront;
    }

    public bool IsBottomCollider(Collider col)
    {
        return col == colUnder;
    }

    /// <summary>
    /// Steps one car forward with wrap-around: with 5 cars, index 4 goes to 0. If the target car
    /// does not exist, nothing changes and no model is loaded.
    /// </summary>
    public void NextCar()
    {
        int lastCarIndex = currentCarModelIndex;
        int count = Singleton<Car>.Instance.TotalCarCount;

        int wantedCarIndex = lastCarIndex + 1;
        if (wantedCarIndex >= count) { wantedCarIndex = 0; }

        // The selected index and currentCarModelIndex are both stored before SetCarModel runs.
        if(Singleton<Car>.Instance.CarExists(wantedCarIndex))
        {
            Singleton<Car>.Instance.SingleplayerSelectedCarIndex = wantedCarIndex;
            currentCarModelIndex = wantedCarIndex;
        }
        else
        {
            return;
        }

        string carId = Singleton<Car>.Instance.GetCarId(wantedCarIndex);

        SetCarModel(carId);
    }

    /// <summary>
    /// Steps one car back with wrap-around: with 5 cars, index 0 goes to 4. Only
    /// currentCarModelIndex is updated here, and only when the target exists.
    /// </summary>
    public void PreviousCar()
    {
        int lastCarIndex = currentCarModelIndex;
        int count = Singleton<Car>.Instance.TotalCarCount;

        int wantedCarIndex = lastCarIndex - 1;
        if (wantedCarIndex < 0) { wantedCarIndex = count - 1; }

        if (Singleton<Car>.Instance.CarExists(wantedCarIndex))
        {
            currentCarModelIndex = wantedCarIndex;

            string carId = Singleton<Car>.Instance.GetCarId(wantedCarIndex);

            SetCarModel(carId);
        }
    }

    /// <summary>
    /// Same stepping as NextCar, but it moves currentDebugCarIndex and does not write the selected
    /// car index.
    /// </summary>
    [ContextMenu("NextCar")]
    public void NextCarDebug()
    {
        int lastCarIndex = currentDebugCarIndex;
        int count = Singleton<Car>.Instance.TotalCarCount;

        int wantedCarIndex = lastCarIndex + 1;
        if (wantedCarIndex >= count) { wantedCarIndex = 0; }

        if (Singleton<Car>.Instance.CarExists(wantedCarIndex))
        {
            currentDebugCarIndex = wantedCarIndex;
            string carId = Singleton<Car>.Instance.GetCarId(wantedCarIndex);

            SetCarModel(carId);
        }
    }

    [ContextMenu("PreviousCar")]
    public void PreviousCarDebug()
    {
        int lastCarIndex = currentDebugCarIndex;
        int count = Singleton<Car>.Instance.TotalCarCount;

        int wantedCarIndex = lastCarIndex - 1;
        if (wantedCarIndex < 0) { wantedCarIndex = count - 1; }

        if (Singleton<Car>.Instance.CarExists(wantedCarIndex))
        {
            currentDebugCarIndex = wantedCarIndex;

            string carId = Singleton<Car>.Instance.GetCarId(wantedCarIndex);

            SetCarModel(carId);
        }
    }

    /// <summary>
    /// Picks a random car, calls WinCar on it and shows it, but only when readyForChange is true.
    /// </summary>
    [ContextMenu("RandomCar")]
    public void RandomCarDebug()
    {
        if (!readyForChange) { return; }

        // The integer overload of Random.Range excludes the upper bound, so the result is 0 to
        // TotalCarCount - 1.
        int wantedCarIndex = UnityEngine.Random.Range(0, Singleton<Car>.Instance.TotalCarCount);
        


        if (Singleton<Car>.Instance.CarExists(wantedCarIndex))
        {
            Singleton<Car>.Instance.WinCar(wantedCarIndex);

            currentDebugCarIndex = wantedCarIndex;

            string carId = Singleton<Car>.Instance.GetCarId(wantedCarIndex);

            SetCarModel(carId);
        }
    }

    /// <summary>
    /// Moves the selection to wantedCar, skipping locked cars in the given direction, then starts
    /// the throw-and-swap coroutine. It returns the index that was settled on, which is the old
    /// index if no valid car was found.
    /// </summary>
    public int ChangeCarTo(int wantedCar, bool left)
    {
        int lastCarIndex = currentCarModelIndex;
        int count = Singleton<Car>.Instance.TotalCarCount;

        // Wraps by at most one step. With 5 cars, 5 becomes 0 and -1 becomes 4. Values further
        // out, such as 7, still become 0.
        if (wantedCar >= count) { currentCarModelIndex = 0; }
        else if (wantedCar < 0) { currentCarModelIndex = count - 1; }
        else { currentCarModelIndex = wantedCar; }

        // For a locked car, FirstAvailableCar picks a replacement index, searching from this index
        // in the direction given by left.
        if (!Singleton<Car>.Instance.IsCarUnlocked(currentCarModelIndex))
        {
            currentCarModelIndex = Singleton<Car>.Instance.FirstAvailableCar(currentCarModelIndex, left);
        }

        // The stored selection only changes for a car that exists; otherwise the earlier index is
        // restored so the coroutine reloads the previous car.
        if (Singleton<Car>.Instance.CarExists(currentCarModelIndex))
        {
            Singleton<Car>.Instance.SingleplayerSelectedCarIndex = currentCarModelIndex;
        }
        else
        {
            currentCarModelIndex = lastCarIndex;
        }



        // The UI sound event name is "UI/JingleBells" during the Christmas event and
        // "UI/ChangeCar" otherwise.
        var audioEvent = SpecialEvent.Christmas ? "JingleBells" : "ChangeCar";
        Singleton<Audio>.Instance.PlayFMOD("UI/" + audioEvent, false);

        // Toss the current vehicle away, then swap its model
        StartCoroutine(ChangeCarRoutine(left));
        
        return currentCarModelIndex;
    }

    /// <summary>
    /// Loads the car with the given id onto this vehicle. Handling comes from the car's own
    /// configuration when it has one, with upgrades applied; otherwise the current config is
    /// reapplied. Engine audio, materials, meshes, colliders, attachment points, particles and
    /// wheel options follow, and OnVehicleChanged fires last.
    /// </summary>
    public void SetCarModel(string carId)
    {
        CarDataObject data = Singleton<Car>.Instance.GetCarModelData(carId);

        // Only the car-specific config gets the carId, so only that path can receive upgrades
        // inside ApplyConfig.
        if (data.Configuration != null) { ApplyConfig(data.Configuration, carId); }
        else { ApplyConfig(CurrentConfig); }

        // The index is derived from the id here, so it stays correct even when SetCarModel is
        // called directly with an id.
        currentCarModelIndex = Singleton<Car>.Instance.GetCarIndex(carId);
        Singleton<Car>.Instance.SetCarIndexForPlayer(vp.PlayerID, currentCarModelIndex);

        // The old engine audio is removed before the new car's event is created, so one engine
        // sound remains.
        vp.CarAudio.RemoveEngineAudio();
        vp.CarAudio.CreateEngineAudio(data.carEventRef);

        UpdateBlackout();

        // Displace parts are cleared before new exhaust and light-trail clones are registered, and
        // InitializeDisplaceParts runs once at the end.
        vp.VehicleDamage.ClearDisplaceParts();

        // Set meshes
        bodyMesh.sharedMesh = data.BodyGO.GetComponent<MeshFilter>().sharedMesh;

        brakeLightsMesh.sharedMesh = data.BrakesGO.GetComponent<MeshFilter>().sharedMesh;

        // The collision object must have exactly four child MeshFilters, read in order rear,
        // under, front, mid. Any other count logs a message and leaves the old collider meshes in
        // place.
        MeshFilter[] meshFilters = data.CollisionGO.GetComponentsInChildren<MeshFilter>();
        if(meshFilters != null && meshFilters.Length == 4)
        {
            colRear.sharedMesh = meshFilters[0].sharedMesh;
            colUnder.sharedMesh = meshFilters[1].sharedMesh;
            colFront.sharedMesh = meshFilters[2].sharedMesh;
            colMid.sharedMesh = meshFilters[3].sharedMesh;
        }
        else
        {
            Debug.Log("VehicleParent " + data.Id + " colliders is null or wrong length.");
        }

        // The same vertical offset goes to the body and all four colliders, so visuals and
        // collision stay aligned.
        Vector3 heightOffset = new Vector3(0, data.HeightOffset, 0);

        bodyMesh.transform.localPosition = heightOffset;
        colRear.transform.localPosition = heightOffset;
        colUnder.transform.localPosition = heightOffset;
        colFront.transform.localPosition = heightOffset;
        colMid.transform.localPosition = heightOffset;

        // Sticker
        Transform stickerTransform = GameObjectHelper.FindChild(data.BodyGO.transform, "sticker", false);
        // The sticker parent copies the pose of the body's "sticker" child and gets a uniform
        // scale; a body without that child hides the sticker.
        if(stickerTransform != null)
        {
            stickerParent.gameObject.SetActive(true);

            stickerParent.localPosition = stickerTransform.localPosition;
            stickerParent.localRotation = stickerTransform.localRotation;
            stickerParent.localScale = Vector3.one * data.StickerScale;
        }
        else
        {
            stickerParent.gameObject.SetActive(false);
        }

        // Spoiler
        Transform spoilerTransform = GameObjectHelper.FindChild(data.BodyGO.transform, "spoiler", false);
        // The spoiler parent copies the pose of the body's "spoiler" child; a body without that
        // child hides the spoiler.
        if (spoilerTransform != null)
        {
            spoilerParent.gameObject.SetActive(true);

            spoilerParent.localPosition = spoilerTransform.localPosition;
            spoilerParent.localRotation = spoilerTransform.localRotation;
        }
        else
        {
            spoilerParent.gameObject.SetActive(false);
        }

        // Exhausts
        if (exhaustParticles != null && exhaustParticles.Length > 0)
        {
            // Old exhaust clones are destroyed first so switching cars does not stack emitters.
            for (int i = 0; i < exhaustParticles.Length; i++)
            {
                if(exhaustParticles[i] != null)
                {
                    Destroy(exhaustParticles[i].gameObject);
                }
            }
        }

        // One exhaust clone is created for each "uitlaat" child, at that child's local pose under
        // bodyMesh. With two such children, two clones and two boost emitters are passed to CarFX.
        Transform[] exhaustTransforms = GameObjectHelper.FindChildren(data.BodyGO.transform, "uitlaat", false);
        
        // The template is enabled only while cloning, so the clones start active while the
        // template itself stays hidden.
        exhaustParticlesTemplate.SetActive(true);
        if (exhaustTransforms != null && exhaustTransforms.Length > 0)
        {
            exhaustParticles = new GameObject[exhaustTransforms.Length];
            ParticleSystem[] newEmitters = new ParticleSystem[exhaustTransforms.Length];

            for (int i = 0; i < exhaustParticles.Length; i++)
            {
                GameObject newEx = Instantiate(exhaustParticlesTemplate, bodyMesh.transform);
                newEmitters[i] = newEx.GetComponentInChildren<ParticleSystem>();
                exhaustParticles[i] = newEx;

                newEx.transform.localPosition = exhaustTransforms[i].localPosition;
                newEx.transform.localRotation = exhaustTransforms[i].localRotation;

                vp.VehicleDamage.AddDisplacePart(newEx.transform);
            }

            vp.CarFX.SetBoostParticles(newEmitters);
        }

        exhaustParticlesTemplate.SetActive(false);

        // Lights
        if (lightTrails != null && lightTrails.Length > 0)
        {
            for (int i = 0; i < lightTrails.Length; i++)
            {
                    Destroy(lightTrails[i].gameObject);
            }
        }

        // Each "achterlicht" child gets a light-trail clone, posed the same way and tinted with
        // the car's TrailColor.
        Transform[] taillightTransforms = GameObjectHelper.FindChildren(data.BodyGO.transform, "achterlicht", false);

        // As with the exhausts, the template is active only while clones are made.
        lightTrailTemplate.SetActive(true);

        if (taillightTransforms != null && taillightTransforms.Length > 0)
        {
            lightTrails = new GameObject[taillightTransforms.Length];
            TrailRenderer[] newRenderers = new TrailRenderer[taillightTransforms.Length];

            for (int i = 0; i < lightTrails.Length; i++)
            {
                lightTrails[i] = Instantiate(lightTrailTemplate, bodyMesh.transform);

                newRenderers[i] = lightTrails[i].GetComponentInChildren<TrailRenderer>();

                // Reading TrailRenderer.material gives the clone its own material instance, so the
                // tint affects only that trail.
                newRenderers[i].material.SetColor("_TintColor", data.TrailColor);

                lightTrails[i].transform.localPosition = taillightTransforms[i].localPosition;
                lightTrails[i].transform.localRotation = taillightTransforms[i].localRotation;
                vp.VehicleDamage.AddDisplacePart(lightTrails[i].transform);
            }
            vp.CarFX.SetLightTrails(newRenderers);
        }

        lightTrailTemplate.SetActive(false);

        // HideWheels turns off wheel rendering, tire marks, screech, vibration and impact
        // particles together. Axle effects are hidden when either HideWheels or HideAxles is set.
        foreach (Renderer wheel in wheelRenderer)
        {
            wheel.enabled = !data.HideWheels;
        }

        AxleFx[] axleFxs = gameObject.GetComponentsInChildren<AxleFx>();
        foreach(AxleFx axle in axleFxs)
        {
            if(data.HideWheels || data.HideAxles ) {axle.gameObject.SetActive(false);}
            else {axle.gameObject.SetActive(true);}
        }

        foreach (Wheel wheel in vp.Wheels)
        {
            wheel.Visible = !data.HideWheels;
            wheel.GetComponent<TireMarkCreate>().CreateTireMarks = !data.HideWheels;
        }

        gameObject.GetComponentInChildren<TireScreech>().EnableTireScreech = !data.HideWheels;
        gameObject.GetComponentInChildren<TireVibration>().EnableTireVibration = !data.HideWheels;



        vp.CarFX.ShowWheelImpactParticles = !data.HideWheels;

        vp.CarFX.CanBeOnFire = data.CanBeOnFire;

        // The slipstream emitter takes its shape from the rear collider mesh just assigned above,
        // so this must follow the collider update.
        SetSlipstreamParticles(colRear.sharedMesh, colRear.transform);

        // Runs after all displace parts for the new car have been added.
        vp.VehicleDamage.InitializeDisplaceParts();

        if (OnVehicleChanged != null)
        {
            OnVehicleChanged.Invoke(carId);
        }
    }

    /// <summary>
    /// Steps through a customization category by incrementValue until it reaches an unlocked entry,
    /// then applies it. Stepping past either end wraps to 0 or count - 1. For example, with 4
    /// entries, index 3 and increment +1 gives 4, which becomes 0.
    /// </summary>
    public void IncrementCarCustomizationTo(CustomizationCategory customizationCategory, int incrementValue)
    {
        string currentId = Singleton<Car>.Instance.GetCarCustomizationId(vp.PlayerID, Singleton<Car>.Instance.SingleplayerSelectedCarId, customizationCategory);

        int currentIndex = Singleton<Car>.Instance.CarCustomizationsLibrary.GetIndexFromId(customizationCategory, currentId);
        int newCustomizationIndex = 0;

        int count = Singleton<Car>.Instance.CarCustomizationsLibrary.CustomizationsCount(customizationCategory);

        bool searching = true;

        // The search starts one step away from the current index, so the current entry is not
        // chosen first.
        int wantedCustomizationIndex = currentIndex + incrementValue;

        while (searching)
        {
            if (wantedCustomizationIndex >= count)
            {
                wantedCustomizationIndex = 0;
            }
            else if (wantedCustomizationIndex < 0)
            {
                wantedCustomizationIndex = count - 1;
            }

            // Only increment to a customization if it is not locked
            string customizationId = Singleton<Car>.Instance.CarCustomizationsLibrary.GetIdFromIndex(customizationCategory, wantedCustomizationIndex);
            CarCustomizationDataObject customization = Singleton<Car>.Instance.CarCustomizationsLibrary.GetCustomization(customizationCategory, customizationId);
            // A locked entry is skipped by stepping again in the same direction.
            if (!Singleton<Car>.Instance.CarCustomizationsLibrary.IsLocked(customizationCategory, customization))
            {
                newCustomizationIndex = wantedCustomizationIndex;
                break;
            }
            else
            {
                wantedCustomizationIndex += incrementValue;
                continue;
            }

        }



        var audioEvent = SpecialEvent.Christmas ? "JingleBells" : "ChangeCar";
        Singleton<Audio>.Instance.PlayFMOD("UI/" + audioEvent, false);

        // The index found is turned back into an id because ChangeCarCustomizationTo works with
        // ids.
        string newId = Singleton<Car>.Instance.CarCustomizationsLibrary.GetIdFromIndex(customizationCategory, newCustomizationIndex);

        ChangeCarCustomizationTo(customizationCategory,newId);

    }

    /// <summary>
    /// Stores the chosen id for this player and the selected car first, then applies its meshes.
    /// </summary>
    public void ChangeCarCustomizationTo(CustomizationCategory selectedCustomizationCategory, string newId)
    {
        Singleton<Car>.Instance.SetCarCustomizationId(vp.PlayerID, Singleton<Car>.Instance.SingleplayerSelectedCarId, selectedCustomizationCategory, newId);
        CarCustomizationDataObject customization = Singleton<Car>.Instance.CarCustomizationsLibrary.GetCustomization(selectedCustomizationCategory, newId);

        switch (selectedCustomizationCategory)
        {
            // Meshes[0] is the front wheel and Meshes[1] the rear wheel, matching the even/odd
            // split in ReplaceWheels.
            case CustomizationCategory.Wheels:
                ReplaceWheels(customization.Meshes[0], customization.Meshes[1]);
                break;

            case CustomizationCategory.Sticker:

                stickerMesh.sharedMesh = customization.Meshes[0];
                break;

            case CustomizationCategory.Spoiler:

                spoilerMesh.sharedMesh = customization.Meshes[0];

                break;
        }
    }

    /// <summary>
    /// Sets either the blackout or the default material on the body, sticker, spoiler and all wheel
    /// renderers, skipping any that are unassigned.
    /// </summary>
    public void Blackout(bool enable)
    {
        Material material = enable ? blackoutMaterial : defaultMaterial;

        if(bodyRenderer != null)
        {
            bodyRenderer.material = material;
        }

        if (stickerMesh != null)
        {
            stickerMesh.GetComponent<Renderer>().material = material;
        }

        if(spoilerMesh != null)
        {
            spoilerMesh.GetComponent<Renderer>().material = material;
        }

        if (wheelRenderer != null)
        {
            foreach (Renderer wheel in wheelRenderer)
            {
                wheel.material = material;
            }
        }
    }

    /// <summary>
    /// Lets the editor reapply the current config through the context menu after values have been
    /// changed.
    /// </summary>
    [ContextMenu("Apply Current Config")]
    private void ApplyCurrentConfig()
    {
        ApplyConfig(CurrentConfig);
    }

    /// <summary>
    /// Does nothing for a null config. Otherwise it copies the config into a new CurrentConfig,
    /// upgrades that copy when a car id is given and upgrades are allowed, then writes its values
    /// into the vehicle components. Flip power becomes (F, F, -F); F = 3 gives (3, 3, -3).
    /// </summary>
    private void ApplyConfig(CarConfig config, string carId = "")
    {
        if (config == null)
        {
            return;
        }

        // ApplyUpgrades acts on this new instance, not on the config passed in.
        CurrentConfig = ScriptableObject.CreateInstance<CarConfig>();

        config.CopyTo(CurrentConfig);
        if (!string.IsNullOrEmpty(carId) && Singleton<Car>.Instance.AllowUpgrades())
        {
            CurrentConfig.ApplyUpgrades(carId);
        }

        // Setting things
        vp.GetComponent<FlipControl>().flipPower = new Vector3(CurrentConfig.FlipPower, CurrentConfig.FlipPower, -CurrentConfig.FlipPower);
        vp.GetComponent<VehicleAssist>().maxDriftAngle = CurrentConfig.DriftAngle;
        vp.GetComponentInChildren<SteeringControl>().steerRate = CurrentConfig.SteerRate;

        GasMotor gasMotor = vp.GetComponentInChildren<GasMotor>();
        gasMotor.boostBurnRate = CurrentConfig.BoostBurnRate;
        gasMotor.power = CurrentConfig.EnginePower;
        gasMotor.inertia = CurrentConfig.EngineInertia;
        // The torque curve eases from 1 at time 0 to 0.01 at MaxSpeed / 13.25. For example,
        // MaxSpeed 26.5 puts the end key at time 2.
        gasMotor.torqueCurve = AnimationCurve.EaseInOut(0f, 1f, CurrentConfig.MaxSpeed / 13.25f, 0.01f);
        // Called after power, inertia and the curve are set, so the motor works from the new
        // values.
        gasMotor.GetMaxRPM();

        // Each wheel's Suspension is on the wheel transform's parent.
        for (int i = 0; i < vp.Wheels.Length; i++)
        {
            Suspension suspension = vp.Wheels[i].transform.parent.GetComponent<Suspension>();
            suspension.hardContactForce = CurrentConfig.HardContactForce;
            // Camber goes linearly from minus the angle at 0 to plus the angle at 1. An angle of 5
            // gives -5 to 5.
            suspension.camberCurve = AnimationCurve.Linear(0f, -CurrentConfig.SuspensionChamberAngle, 1f, CurrentConfig.SuspensionChamberAngle);

            // The Bouncy cheat replaces the config's spring distance, force and dampening with
            // fixed values.
            if (Cheat.IsActive(CheatType.Bouncy))
            {
                suspension.suspensionDistance = .5f;
                suspension.springForce = 10f;
                suspension.springDampening = .05f;
            }
            else
            {
                suspension.springDampening = CurrentConfig.Dampening;
                suspension.springForce = CurrentConfig.Force;
                suspension.suspensionDistance = CurrentConfig.Distance;
            }

            Wheel wheel = vp.Wheels[i];
            // Even wheel indices get front friction and odd ones rear friction. With four wheels,
            // 0 and 2 are front and 1 and 3 are rear.
            if (i % 2 == 0)
            {
                wheel.forwardFriction = CurrentConfig.FrontForwardFriction;
                wheel.sidewaysFriction = CurrentConfig.FrontSidewaysFriction;
            }
            else
            {
                wheel.forwardFriction = CurrentConfig.RearForwardFriction;
                wheel.sidewaysFriction = CurrentConfig.RearSidewaysFriction;
            }
        }
    }

    /// <summary>
    /// Throws the car with impulses relative to the menu camera, waits, loads the model for the
    /// index set at that moment, reapplies the stored customization for every category, then puts
    /// the car back at the spawn pose.
    /// </summary>
    IEnumerator ChangeCarRoutine(bool left)
    {
        Transform camTransform = vp.MenuCameraController.transform;

        Vector3 rightDir = camTransform.right;
        Vector3 forwardDir = -camTransform.forward;

        // The horizontal push direction follows left, and the push along the camera's backward
        // axis is the same for both directions.
        vp.rb.AddForce(Vector3.up * 2f, ForceMode.Impulse);
        vp.rb.AddTorque(Random.rotation.eulerAngles * 20f, ForceMode.Impulse);
        vp.rb.AddForce(rightDir * 25f * (left ? 1 : -1), ForceMode.Impulse);
        vp.rb.AddForce(forwardDir * 25f * (left ? 1 : 1 ), ForceMode.Impulse);

        // The swap happens 0.15 seconds after the throw when left is true and 0.26 seconds
        // otherwise.
        float waitTime = left ? 0.15f : 0.26f;

        yield return new WaitForSeconds(waitTime);

        string carId = Singleton<Car>.Instance.GetCarId(currentCarModelIndex);
        SetCarModel(carId);

        // Each category is reapplied because SetCarModel only sets sticker and spoiler placement,
        // not their meshes or the wheel meshes.
        foreach(CarCustomizationCategoryData categoryData in Singleton<Car>.Instance.CarCustomizationsLibrary.Categories)
        {
            string id = Singleton<Car>.Instance.GetCarCustomizationId(vp.PlayerID, carId, categoryData.Category);
            ChangeCarCustomizationTo(categoryData.Category, id);
        }

        // Velocities are cleared before teleporting so the throw's momentum does not carry over to
        // the spawn pose.
        vp.rb.velocity = Vector3.zero;
        vp.rb.angularVelocity = Vector3.zero;
        transform.position = FindObjectOfType<VehicleDebug>().SpawnPosition;
        transform.rotation = FindObjectOfType<VehicleDebug>().SpawnRotation;
        // A downward impulse after the reset drops the car onto the ground.
        vp.rb.AddForce(Vector3.down * 16, ForceMode.Impulse);
    }

    void UpdateBlackout()
    {
        // If the car is available in the spinner, but is locked, "blacken" it.

        if (Singleton<Car>.Instance.CarIsAvailableInSpinner(currentCarModelIndex))
        {
            // In both spinner cases a locked car gets the blackout material and an unlocked car
            // the default one.
            if (Singleton<Car>.Instance.IsCarUnlocked(currentCarModelIndex))
            {
                Blackout(false);
            }
            else
            {
                Blackout(true);
            }
        }
        else
        {
            if (Singleton<Car>.Instance.IsCarUnlocked(currentCarModelIndex))
            {
                Blackout(false);
            }
            else
            {
                Blackout(true);
            }
        }
    }

    /// <summary>
    /// Assigns meshes by index parity, even for front and odd for rear, walking the renderer array
    /// from the last element to the first.
    /// </summary>
    void ReplaceWheels(Mesh frontWheelMesh, Mesh rearWheelMesh)
    {
        int count = wheelRenderer.Length;
        while (count-- > 0)
        {
            MeshFilter filter = wheelRenderer[count].GetComponent<MeshFilter>();
            // Writing MeshFilter.mesh sets the mesh used by that filter.
            filter.mesh = (count % 2 == 0) ? frontWheelMesh : rearWheelMesh;
        }
    }

    /// <summary>
    /// Makes the slipstream emitter spawn from the given mesh, using the transform's local
    /// position, rotation and scale for the shape. It returns early when no slipstream system is
    /// assigned.
    /// </summary>
    void SetSlipstreamParticles(Mesh boundingBox, Transform transformation)
    {
        if (slipstreamParticles == null)
        {
            return;
        }

        // ShapeModule is a struct that wraps the particle system, so the assignments through this
        // local change the live emitter.
        ParticleSystem.ShapeModule slipShape = slipstreamParticles.shape;
        slipShape.shapeType = ParticleSystemShapeType.Mesh;
        slipShape.mesh = boundingBox;
        slipShape.position = transformation.localPosition;
        slipShape.rotation = transformation.localEulerAngles;
        slipShape.scale = transformation.localScale;
    }
}
