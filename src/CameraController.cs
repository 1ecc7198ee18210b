/*
 * Runs a per-player vehicle camera. Initialize binds it to a VehicleParent, limits culling to that
 * player's layers, schedules a ground-height probe and subscribes to combo results. FixedUpdate
 * then either holds a cinematic shot from a fixed point or runs the chase camera. The chase camera
 * smooths a separate "Camera Looker" transform toward the car's orientation and places the camera
 * in that transform's local space. The class also keeps Arrow markers, split-screen viewport
 * rects, boost shader effects and timed combo texts, sharing state such as boostEffectPower,
 * snapToPosition and the cinematic flags across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Invoked with the new inCinematicCam value each time a cinematic shot starts or ends, from
    /// SetManualStaticCam or FixedUpdate.
    /// </summary>
    public Action<bool> OnCinematicStateChanged;

    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject rektText;
    [SerializeField]
    private GameObject bankedText;
    [SerializeField]
    private CameraShake cameraShake;
    [SerializeField]
    private Arrow arrowTemplate;
    [Tooltip("Mask for which objects will be checked in between the camera and target vehicle"), SerializeField]
    private LayerMask castMask;
    [Tooltip("Target vehicle mask"), SerializeField]
    private LayerMask carMask;
    [SerializeField]
    private bool AllowNoFXCam;
    [SerializeField]
    private LayerMask noFXMask;
    /// <summary>
    /// Exists only after CreateNoFXCam; when set, SetCameraRect and SetCamFOV copy the rect and FOV
    /// onto it so both cameras stay aligned.
    /// </summary>
    private Camera noFXCam;

    /// <summary>
    /// Starts false, so DoShake and the combo texts do nothing until SetCameraEffects(true) is
    /// called.
    /// </summary>
    private bool allowCameraEffects;

    /// <summary>
    /// Gap between split-screen viewports in pixels; SetCameraRect halves it per side and divides
    /// by the screen size to get a viewport fraction.
    /// </summary>
    private float multiplayerCameraBorder = 10f;
    private float dynamicHeightOffset = 0.5f;
    private float height = 1f;
    private float distance = 3f;
    private float rotateSpeed = 5f;
    private bool dynamicFov = true;
    /// <summary>
    /// The FOV values are horizontal degrees; FixedUpdate converts them to vertical with
    /// CalculateVerticalFOV before applying them.
    /// </summary>
    private int slowFov = 90;
    private int fastFov = 120;
    private int grindFov = 120;
    private int addedBoostFov = 10;
    private float normalDistance = 3f;
    private float grindDistance = 4f;
    private float boostDistance = 2.5f;
    /// <summary>
    /// The automatic cinematic shot starts when the car comes closer than this to jumpHighPoint
    /// and, if armed to do so, ends once it is farther away.
    /// </summary>
    private float autoCinematicJumpRange = 20f;
    /// <summary>
    /// World height that GetFieldOfView fits into the view during the cinematic shot.
    /// </summary>
    private float cinematicCarHeight = 4f;
    private float cinematicFOVChangeSpeed = 4f;
    private bool updateCinematicFOV = true;
    private float fovChangeSpeed = 5f;
    private float distanceChangeSpeed = 1f;
    private float speedMultiplier = 1f;
    private float maxSpeed = 2f;
    private float smoothDamping = 5f;
    /// <summary>
    /// True after Initialize, so the first chase step places the camera straight behind the car
    /// instead of easing toward it.
    /// </summary>
    private bool snapToPosition = true;
    private bool dynamicHeight = true;
    private bool dynamicDistance = true;
    /// <summary>
    /// Seconds of Time.time after which FixedUpdate hides each combo text.
    /// </summary>
    private float visualRektDuration = 3f;
    private float visualBankedDuration = 3f;
    private List<Arrow> markers = new List<Arrow>();
    /// <summary>
    /// Single-slot buffer for RaycastNonAlloc, so only one ground hit is kept and no array is
    /// allocated per step.
    /// </summary>
    private RaycastHit[] groundHit = new RaycastHit[1];
    private float boostEffectFadeInSpeed = 3f;
    private float boostEffectFadeOutSpeed = 1f;
    private float maxBoostLineScale = 1.5f;

    private Transform carToFollow;
    private Vector3 lookDir;
    /// <summary>
    /// Helper transform moved onto the car every chase step; its rotation carries the smoothing,
    /// and the camera position and rotation are derived from its local axes.
    /// </summary>
    private Transform lookObj;
    private Vector3 forwardLook, upLook, targetForward, targetUp;
    /// <summary>
    /// True while no wheel is grounded; the target forward is then flattened onto the horizontal
    /// plane and world up is used as the target up.
    /// </summary>
    private bool stayFlat;
    private float wantedHeight;
    private float currDistanceLerp;
    private bool doCinematicCam;
    private bool inCinematicCam;
    private bool switchToNormalCamWhenOutOfRange;
    private Vector3 cinematicCameraPosition, jumpHighPoint;
    private Transform tr;
    private VehicleParent vp;
    private Rigidbody targetBody;
    private float visualRektStart, visualBankedStart;

    /// <summary>
    /// When true, the chase branch copies vp.CarViewpoint's pose instead of placing the camera
    /// behind the car.
    /// </summary>
    public bool viewCar;
    public bool viewWheels;

    //Boost effect
    [SerializeField]
    private Renderer boostLines, speedWaves;
    /// <summary>
    /// Rises while boosting and falls otherwise; it drives the shader _Power values and the
    /// boost-line scale.
    /// </summary>
    private float boostEffectPower;
    private float minBoostLineScale;
    private bool staticLookAt;
    /// <summary>
    /// Captured in EnableStaticLookAt and used as the up vector while the static look-at is active.
    /// </summary>
    private Vector3 gameOverUpDirection;

    public int PlayerID
    {
        get { return vp.PlayerID; }
    }

    /// <summary>
    /// With dynamicHeight on, height starts at 0.1 and is replaced by SetCameraHeight 0.1 s later.
    /// The player index, -1 by default, is passed to the audio listener and to the MultiplayerInfo
    /// layer lookups.
    /// </summary>
    public void Initialize(VehicleParent parent, int player = -1)
    {
        if (dynamicHeight)
        {
            height = 0.1f;
        }

        GetComponent<RektFMODListener>().ListenerNumber = player;

        // The looker is reused on repeated calls, so each controller owns at most one.
        if (!lookObj)
        {
            lookObj = new GameObject("Camera Looker").transform;
        }

        carToFollow = parent.tr;

        if (carToFollow)
        {
            vp = parent;
            forwardLook = carToFollow.forward;
            upLook = carToFollow.up;
            targetBody = carToFollow.GetComponent<Rigidbody>();
        }

        rektText.SetActive(false);
        bankedText.SetActive(false);
        snapToPosition = true;

        int playerID = MultiplayerInfo.GetPlayerLayer(player);
        int excludingplayerID = MultiplayerInfo.GetExcludingPlayerLayer(player);
        // Adds this player's layer and removes the layer excluded for this player; for example,
        // layer 9 sets bit 512. The whole rig is then moved onto the player layer, so markers and
        // texts under it render only in this camera.
        cam.cullingMask = cam.cullingMask | (1 << playerID);
        cam.cullingMask = cam.cullingMask & ~(1 << excludingplayerID);
        GameObjectHelper.ApplyLayerRecursive(gameObject, playerID);

        // The child Arrow serves as a hidden template; only copies made by the marker methods are
        // shown.
        arrowTemplate = this.transform.GetComponentInChildren<Arrow>();
        arrowTemplate.gameObject.SetActive(false);
        vp.StuntDetect.OnComboEnded += this.OnComboEnded;
        // Height measurement is deferred by 0.1 s through CoroutineHelper.
        CoroutineHelper.Delay(() => { SetCameraHeight(); }, 0.1f);

        Singleton<Visual>.Instance.ApplyPostProcessingProfile(cam);
        Singleton<Visual>.Instance.ApplyPixelizationEffect(cam);

        // With post-processing on, objects on ExcludeFromPostProcess are drawn by the overlay
        // noFXCam rather than the main camera; with it off, the main camera draws them itself.
        if(AllowNoFXCam)
        {
            if (Singleton<Visual>.Instance.PostProcessingEnabled)
            {
                CreateNoFXCam();
                cam.cullingMask = cam.cullingMask & ~(1 << LayerMask.NameToLayer("ExcludeFromPostProcess"));
            }
            else
            {
                cam.cullingMask = cam.cullingMask | (1 << LayerMask.NameToLayer("ExcludeFromPostProcess"));
            }
        }
    }

    /// <summary>
    /// The new camera is parented to the main one so it follows its pose. CopyFrom takes the main
    /// settings, then the mask becomes noFXMask, and the Depth clear draws over the main image
    /// without erasing its colour.
    /// </summary>
    private void CreateNoFXCam()
    {
        GameObject camToSpawn = new GameObject("NoFXCam");
        camToSpawn.transform.SetParent(cam.transform);

        noFXCam = camToSpawn.AddComponent<Camera>();
        noFXCam.CopyFrom(cam);
        noFXCam.cullingMask = noFXMask;
        noFXCam.clearFlags = CameraClearFlags.Depth;
    }

    /// <summary>
    /// Keeps one marker per target and ignores duplicates. The copy sits beside the template and is
    /// moved onto this camera's player layer, so only this player sees it.
    /// </summary>
    public void AddMarker(Transform target, Color color)
    {
        if (!AllowMarkers())
            return;

        if (markers.Find(x => x.Target == target) != null)
            return;

        Arrow newArrow = Instantiate<Arrow>(arrowTemplate, arrowTemplate.transform.parent);
        newArrow.Target = target;
        newArrow.SetColor(color);
        GameObjectHelper.ApplyLayerRecursive(newArrow.gameObject, MultiplayerInfo.GetPlayerLayer(PlayerID));
        newArrow.gameObject.SetActive(true);

        markers.Add(newArrow);
    }

    /// <summary>
    /// Does nothing when no marker has this target.
    /// </summary>
    public void RemoveMarker(Transform target)
    {
        Arrow toDelete = markers.Find(x => x.Target == target);
        if (toDelete != null)
        {
            Destroy(toDelete.gameObject);
            markers.Remove(toDelete);
        }
    }

    /// <summary>
    /// Same as AddMarker, but keyed on the vehicle's transform and coloured with that vehicle's
    /// player colour.
    /// </summary>
    public void AddPlayerMarker(VehicleParent vehicleParent)
    {
        if (!AllowMarkers())
            return;

        if (markers.Find(x => x.Target == vehicleParent.tr) != null)
            return;

        Arrow newArrow = Instantiate<Arrow>(arrowTemplate, arrowTemplate.transform.parent);
        newArrow.Target = vehicleParent.tr;
        newArrow.SetColor(MultiplayerInfo.GetPlayerColor(vehicleParent.PlayerID));
        GameObjectHelper.ApplyLayerRecursive(newArrow.gameObject, MultiplayerInfo.GetPlayerLayer(PlayerID));
        newArrow.gameObject.SetActive(true);

        markers.Add(newArrow);
    }

    /// <summary>
    /// Markers are refused only in Multiplayer mode with MultiplayerShowMarkers off.
    /// </summary>
    private bool AllowMarkers()
    {
        if (PlayerData.SelectedMode == ModeName.Multiplayer && !PlayerData.MultiplayerShowMarkers)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Stops at the first match; the add methods reject duplicates, so there is at most one.
    /// </summary>
    public void SetMarkerVisible(Transform target, bool visible)
    {
        foreach (var arrow in markers)
        {
            if (arrow.Target == target)
            {
                arrow.SetVisible(visible);
                break;
            }
        }
    }

    public void SetMarkerColor(Transform target, Color color)
    {
        foreach (var arrow in markers)
        {
            if (arrow.Target == target)
            {
                arrow.SetColor(color);
                break;
            }
        }
    }

    public void SetAllMarkersVisible(bool visible)
    {
        foreach (var arrow in markers)
        {
            arrow.SetVisible(visible);
        }
    }

    public void SetAllMarkersColor(Color color)
    {
        foreach (var arrow in markers)
        {
            arrow.SetColor(color);
        }
    }

    /// <summary>
    /// Rects are in viewport units with the origin at the bottom left; with one player the rect is
    /// left unchanged. Example at 1080 px high: topOffset = 10/1080*0.5 ≈ 0.0046, so a horizontal
    /// split gives size.y ≈ 0.495, and player 0 sits at y ≈ 0.505 (top) unless
    /// NintendoSwitchOnDevice is set, which puts player 1 on top.
    /// </summary>
    public void SetCameraRect(bool verticalSplit, int player, int totalPlayers)
    {
        if (totalPlayers == 1)
            return;

        float topOffset = (multiplayerCameraBorder / Screen.height) * 0.5f;
        float sideOffset = (multiplayerCameraBorder / Screen.width) * 0.5f;
        Vector2 position = Vector2.zero;
        Vector2 size = Vector2.one;

        if (totalPlayers <= 2)
        {
            if (verticalSplit)
            {
                size.x = 0.5f - sideOffset;
            }
            else
            {
                size.y = 0.5f - topOffset;
            }

            if (player == 0)
            {
                if (verticalSplit)
                {
                    //Left
                }
                else
                {
                    if (!PlatformDependent.NintendoSwitchOnDevice)
                    {
                        //Top
                        position.y = 0.5f + topOffset;
                    }
                }
            }
            else if (player == 1)
            {
                if (verticalSplit)
                {
                    //Right
                    position.x = 0.5f + sideOffset;
                }
                else
                {
                    if (PlatformDependent.NintendoSwitchOnDevice)
                    {
                        //Top
                        position.y = 0.5f + topOffset;
                    }
                }
            }
        }
        else
        {
            // Three or four players get quadrants: x = (player % 2)*(0.5 + sideOffset) puts
            // players 0 and 2 left and 1 and 3 right. At 1920 px wide, player 3 starts at x ≈
            // 0.503.
            size *= 0.5f;
            size -= new Vector2(sideOffset, topOffset);

            position.x = (player % 2) * (0.5f + sideOffset);

            if (!PlatformDependent.NintendoSwitchOnDevice)
            {
                if (player <= 1)
                {
                    //First two players on the top row
                    position.y = 0.5f + topOffset;
                }
            }
            else
            {
                if (player >= 2)
                {
                    //Last two players on the top row
                    position.y = 0.5f + topOffset;
                }
            }
        }

        if (noFXCam)
        {
            noFXCam.rect = new Rect(position, size);
        }

        cam.rect = new Rect(position, size);

        // Re-centres the combo texts when two cars are active.
        SetCameraEffectsPosition();
    }

    /// <summary>
    /// Shakes only when effects are allowed and a CameraShake is assigned.
    /// </summary>
    public void DoShake()
    {
        if (!allowCameraEffects)
        {
            return;
        }

        if (cameraShake == null)
        {
            return;
        }

        cameraShake.ShakeOnce();
    }

    /// <summary>
    /// Turning effects off also hides any combo text that is showing.
    /// </summary>
    public void SetCameraEffects(bool enabled)
    {
        allowCameraEffects = enabled;

        if (!allowCameraEffects)
        {
            bankedText.SetActive(false);
            rektText.SetActive(false);
        }
    }

    /// <summary>
    /// The playerId argument is not checked. The start time is recorded so FixedUpdate can hide the
    /// text, and nothing is shown during a cinematic shot.
    /// </summary>
    private void OnComboEnded(int playerId, bool succes)
    {
        if (!allowCameraEffects)
        {
            return;
        }

        if (inCinematicCam)
        {
            return;
        }

        if (succes)
        {
            visualBankedStart = Time.time;
            bankedText.SetActive(true);
        }
        else
        {
            visualRektStart = Time.time;
            rektText.SetActive(true);
        }
    }

    /// <summary>
    /// Only arms the shot; FixedUpdate starts it once the car is in range. The cross product with
    /// up gives a horizontal sideways direction: car at (0,0,-10) and point at the origin give
    /// (1,0,0), so the camera goes to (5,0,0). A car straight above or below the point gives a zero
    /// cross, so the camera sits at the point itself.
    /// </summary>
    public void DoCinematicCameraWhenCloseToPosition(Vector3 position)
    {
        doCinematicCam = true;
        switchToNormalCamWhenOutOfRange = true;
        jumpHighPoint = position;

        Vector3 dir = vp.tr.position - position;
        Vector3 crossDir = Vector3.Cross(dir, Vector3.up).normalized;

        cinematicCameraPosition = position + crossDir * 5;
    }

    /// <summary>
    /// Each call toggles the cinematic state. Range-based exit is disabled, so the shot holds until
    /// the next call.
    /// </summary>
    public void SetManualStaticCam(Vector3 position)
    {
        cinematicCameraPosition = position;
        switchToNormalCamWhenOutOfRange = false;
        inCinematicCam = !inCinematicCam;
        if (OnCinematicStateChanged != null)
        {
            OnCinematicStateChanged(inCinematicCam);
        }
    }

    /// <summary>
    /// While enabled, the chase logic is replaced by a slow turn toward the car using the up vector
    /// captured here.
    /// </summary>
    public void EnableStaticLookAt(bool rotate)
    {
        staticLookAt = rotate;
        gameOverUpDirection = transform.up;
    }

    /// <summary>
    /// The profile-change subscription made here is removed in OnDestroy.
    /// </summary>
    private void Awake()
    {
        tr = transform;
        bankedText.gameObject.SetActive(false);
        rektText.gameObject.SetActive(false);
        Singleton<Visual>.Instance.OnPostProcessingProfileChanged += OnPostProcessingProfileChanged;
    }

    private void OnPostProcessingProfileChanged()
    {
        Singleton<Visual>.Instance.ApplyPostProcessingProfile(cam);
    }

    /// <summary>
    /// Casts down from 50 units above the car over 100 units against carMask. A hit at y = 3.2 over
    /// a car at y = 2 gives height 1.7. Without a hit, height keeps its earlier value.
    /// </summary>
    private void SetCameraHeight()
    {
        RaycastHit wantedHeightRay;
        Ray currentRay = new Ray(carToFollow.transform.position + Vector3.up * 50, -Vector3.up);

        if (Physics.Raycast(currentRay, out wantedHeightRay, 100, carMask))
        {
            height = wantedHeightRay.point.y - carToFollow.transform.position.y + dynamicHeightOffset;
        }
    }

    //With two active cars the combo texts are centered vertically
    private void SetCameraEffectsPosition()
    {
        if (Singleton<Car>.Instance.ActiveCarCount == 2)
        {
            bankedText.transform.localPosition = new Vector3(bankedText.transform.localPosition.x, 0, bankedText.transform.localPosition.z);
            rektText.transform.localPosition = new Vector3(rektText.transform.localPosition.x, 0, rektText.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Order per step: expire the texts, start the armed cinematic shot if in range, then run
    /// either the cinematic shot or the chase camera.
    /// </summary>
    private void FixedUpdate()
    {
        if (rektText.activeSelf && Time.time - visualRektStart > visualRektDuration)
        {
            rektText.SetActive(false);
        }

        if (bankedText.activeSelf && Time.time - visualBankedStart > visualBankedDuration)
        {
            bankedText.SetActive(false);
        }

        if (doCinematicCam && Vector3.Distance(carToFollow.position, jumpHighPoint) < autoCinematicJumpRange)
        {
            doCinematicCam = false;
            inCinematicCam = true;
            if (OnCinematicStateChanged != null)
            {
                OnCinematicStateChanged(inCinematicCam);
            }
        }

        if (inCinematicCam)
        {
            transform.position = cinematicCameraPosition;
            transform.LookAt(carToFollow.transform);

            if (updateCinematicFOV)
            {
                // Eases the FOV toward the angle that fits cinematicCarHeight at the car's current
                // distance.
                SetCamFOV(Mathf.Lerp(cam.fieldOfView, GetFieldOfView(transform.position, carToFollow.position, cinematicCarHeight), Time.deltaTime * cinematicFOVChangeSpeed));
            }

            // Automatic exit applies only to shots armed by DoCinematicCameraWhenCloseToPosition.
            if (switchToNormalCamWhenOutOfRange && Vector3.Distance(carToFollow.position, jumpHighPoint) > autoCinematicJumpRange)
            {
                inCinematicCam = false;
                if (OnCinematicStateChanged != null)
                {
                    OnCinematicStateChanged(inCinematicCam);
                }
            }
        }
        else if (carToFollow && targetBody && carToFollow.gameObject.activeSelf)
        {
            //Boost effect When in turbo boost
            if (vp.Boosting)
            {
                // The bounds are checked before each step, so the power can pass 1 or drop below 0
                // by one step. Speed waves get power minus 0.75, so they appear only late in the
                // ramp.
                if (boostEffectPower <= 1)
                {
                    boostEffectPower += Time.deltaTime * boostEffectFadeInSpeed;

                    boostLines.material.SetFloat("_Power", boostEffectPower);
                    speedWaves.material.SetFloat("_Power", boostEffectPower - 0.75f);

                    boostLines.transform.localScale = new Vector3(1, Mathf.Lerp(minBoostLineScale, maxBoostLineScale, boostEffectPower), 1f);
                }
            }
            else if (boostEffectPower >= 0)
            {
                boostEffectPower -= Time.deltaTime * boostEffectFadeOutSpeed;

                boostLines.material.SetFloat("_Power", boostEffectPower);
                speedWaves.material.SetFloat("_Power", boostEffectPower - 0.75f);

                boostLines.transform.localScale = new Vector3(1, Mathf.Lerp(minBoostLineScale, maxBoostLineScale, boostEffectPower), 1f);
            }

            // Called every step with the boosting flag, whether or not effects are allowed.
            cameraShake.Shake(vp.Boosting);

            if (dynamicFov)
            {
                // Converts with the current aspect ratio, so the horizontal view width stays the
                // same across split-screen shapes.
                var targetFOV = CalculateVerticalFOV(GetTargetFieldOfView(), cam.aspect);
                SetCamFOV(Mathf.Lerp(cam.fieldOfView, targetFOV, Time.deltaTime * fovChangeSpeed));
            }

            if (dynamicDistance)
            {
                distance = Mathf.Lerp(distance, GetTargetDistance(), Time.deltaTime * distanceChangeSpeed);
            }

            stayFlat = vp.groundedWheels == 0;
            targetForward = stayFlat
                ? new Vector3(vp.norm.up.x, 0, vp.norm.up.z)
                : vp.norm.up;

            if (staticLookAt)
            {
                // lookOff traces a unit circle in x and y over about 6.28 s of real time, giving a
                // slow wobble; the 0.4*dt slerp makes the turn gradual.
                Vector3 lookOff = new Vector3(Mathf.Sin(1f * Time.realtimeSinceStartup), (Mathf.Cos(1f * Time.realtimeSinceStartup)), 0);

                Quaternion newRot = Quaternion.LookRotation(targetBody.position-(tr.position + lookOff), gameOverUpDirection);
                transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime * 0.4f);
            }
            else
            {
                // Builds the pose directly from vp.norm.up and world up. Pull-back is distance
                // plus 0.05 per unit of speed, capped at 2, so 20 units/s adds 1.
                if (snapToPosition)
                {
                    targetUp = GlobalControl.worldUpDir;
                    lookDir = Vector3.forward;
                    upLook = GlobalControl.worldUpDir;
                    forwardLook = vp.norm.up;
                    lookObj.rotation = Quaternion.LookRotation(forwardLook, upLook);
                    lookObj.position = carToFollow.position;
                    var worldLookDir = lookObj.TransformDirection(lookDir);
                    var camPos = lookObj.TransformPoint(-lookDir * distance - lookDir * Mathf.Min(targetBody.velocity.magnitude * 0.05f, 2) + new Vector3(0, height, 0));
                    tr.position = camPos;
                    tr.rotation = Quaternion.LookRotation(worldLookDir, lookObj.up);

                    // The rotation was just set to this value, so the angle is zero and snapping
                    // ends after this step.
                    if (Quaternion.Angle(tr.rotation, Quaternion.LookRotation(worldLookDir, lookObj.up)) < 5f)
                    {
                        snapToPosition = false;
                    }
                }
                else
                {
                    // While grounded, vp.norm.forward serves as the target up.
                    targetUp = stayFlat
                        ? GlobalControl.worldUpDir
                        : vp.norm.forward;
                    // Eases lookDir 10% per step back toward local forward.
                    lookDir = Vector3.Lerp(lookDir, Vector3.forward, 0.1f);
                    int inGround = Physics.RaycastNonAlloc(carToFollow.position, -targetUp, groundHit, 1, GlobalControl.groundMaskStatic);

                    if (inGround > 0 && !stayFlat)
                    {
                        // The ground normal is used only within 60° of targetUp (dot > 0.5), and
                        // it is blended in at 5% per step.
                        upLook = Vector3.Lerp(upLook,
                            Vector3.Dot(groundHit[0].normal, targetUp) > 0.5 ? groundHit[0].normal : targetUp, 0.05f);
                    }
                    else
                    {
                        upLook = Vector3.Lerp(upLook, targetUp, 0.05f);
                    }

                    forwardLook = Vector3.Lerp(forwardLook, targetForward, Time.deltaTime * smoothDamping);

                    RaycastHit hit;

                    // When airborne or at negative speed, the camera follows the velocity
                    // direction above √10 ≈ 3.16 units/s and forwardLook below that.
                    if (vp.groundedWheels == 0 || vp.SpeedPercentage < 0)
                    {
                        if (vp.Velocity.sqrMagnitude > 10)
                        {
                            lookObj.rotation = Quaternion.Lerp(lookObj.rotation,
                                           Quaternion.LookRotation(vp.Velocity, upLook), rotateSpeed * Time.fixedDeltaTime);
                        }
                        else
                        {
                            lookObj.rotation = Quaternion.Lerp(lookObj.rotation,
                                           Quaternion.LookRotation(forwardLook, upLook), rotateSpeed * Time.fixedDeltaTime);
                        }
                    }
                    else
                    {
                        lookObj.rotation = Quaternion.Lerp(lookObj.rotation,
                                               Quaternion.LookRotation(forwardLook, upLook), rotateSpeed * Time.fixedDeltaTime);
                    }

                    lookObj.position = carToFollow.position;

                    var worldLookDir = lookObj.TransformDirection(lookDir);
                    // Extra pull-back is |SpeedPercentage|*speedMultiplier, capped at maxSpeed;
                    // for example 3 is capped to 2.
                    var camPos = lookObj.TransformPoint(-lookDir * distance - lookDir * Mathf.Min(Mathf.Abs(vp.SpeedPercentage) * speedMultiplier, maxSpeed) + new Vector3(0, height, 0));

                    if (viewCar)
                    {
                        tr.position = vp.CarViewpoint.position;
                        tr.rotation = vp.CarViewpoint.rotation;
                    }
                    else
                    {
                        // If scenery on castMask blocks the line from car to camera, the camera
                        // sits at the hit point moved toward the car by the near clip plane plus
                        // 0.1, so the surface is not clipped.
                        if (Physics.Linecast(carToFollow.position, camPos, out hit, castMask))
                        {
                            tr.position = hit.point + (carToFollow.position - camPos).normalized * (cam.nearClipPlane + 0.1f);
                        }
                        else
                        {
                            tr.position = camPos;
                        }

                        tr.rotation = Quaternion.LookRotation(worldLookDir, lookObj.up);
                    }
                }
            }
        }
    }

    //Set fov on all cameras
    private void SetCamFOV(float fov)
    {
        cam.fieldOfView = fov;
        
        if(noFXCam)
        {
            noFXCam.fieldOfView = fov;
        }
    }

    /// <summary>
    /// Grinding takes precedence over boosting.
    /// </summary>
    private float GetTargetDistance()
    {
        if (vp.Grinding)
            return grindDistance;

        if (vp.Boosting)
            return boostDistance;

        return normalDistance;
    }

    /// <summary>
    /// Speed is divided by 70 and clamped: a speed of 35 gives 0.5, so 105°, and boosting adds 10
    /// for 115°. Grinding returns 120 regardless of speed or boost.
    /// </summary>
    private float GetTargetFieldOfView()
    {
        if (vp.Grinding)
            return grindFov;

        var speedFov = Mathf.Lerp(slowFov, fastFov, Mathf.Clamp01(Mathf.Abs(vp.GetSpeed(false) / 70)));

        if (vp.Boosting)
            return speedFov + addedBoostFov;

        return speedFov;
    }

    /// <summary>
    /// vFOV = 2·atan(tan(h/2)/aspect). At 90° and 16:9: tan 45° = 1, 1/1.778 = 0.5625, atan =
    /// 29.4°, so about 58.7°.
    /// </summary>
    private float CalculateVerticalFOV(float hFOVInDeg, float aspectRatio)
    {
        float hFOVInRads = hFOVInDeg * Mathf.Deg2Rad;
        // Calculate vertical FOV in radians
        float vFOVInRads = 2 * Mathf.Atan(Mathf.Tan(hFOVInRads / 2) / aspectRatio);
        // Convert vertical FOV to degrees
        float vFOVInDeg = vFOVInRads * Mathf.Rad2Deg;

        return vFOVInDeg;
    }

    /// <summary>
    /// Uses depth along the camera's forward axis rather than straight-line distance. A height of 4
    /// at depth 10 gives 2·atan(0.2) ≈ 22.6°.
    /// </summary>
    private float GetFieldOfView(Vector3 cameraPosition, Vector3 objectPosition, float objectHeight)
    {
        Vector3 direction = objectPosition - cameraPosition;
        float objectDistance = Vector3.Dot(direction, transform.forward);

        float halfHeight = Mathf.Atan((objectHeight * 0.5f) / objectDistance);
        float fov = (halfHeight * 2) * Mathf.Rad2Deg;
        return fov;
    }

    /// <summary>
    /// The looker is a separate root object, not a child, so it must be destroyed explicitly.
    /// </summary>
    private void OnDestroy()
    {
        //Destroy camera looker if it exists
        if (lookObj)
        {
            Destroy(lookObj.gameObject);
        }

        // Unsubscribes only when Singleton<Visual>.Exists reports an instance.
        if (Singleton<Visual>.Exists == true)
        {
            Singleton<Visual>.Instance.OnPostProcessingProfileChanged -= OnPostProcessingProfileChanged;
        }
    }
}
