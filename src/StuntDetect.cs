/*
 * Tracks one vehicle's stunts and turns them into a streak score and a banked total. Awake
 * collects the sibling components and every child BaseStuntDetector and initializes each detector
 * with this component. Each FixedUpdate while DetectStunts is set runs the detectors that
 * StuntManager's static flags enable, expires obstacle contact and runs CheckStreak. In single
 * player it also rebuilds the live stunt text. StreakScore, Multiplier, isStreaking and the
 * obstacle list are shared by ObstacleHit, IncreaseMultiplier and EndStreak. EndStreak either
 * banks the multiplied streak into TotalScore or discards it, and then ends the streak on every
 * detector.
 */
using UnityEngine;
using System.Collections.Generic;
using Rekt.Challenges;

using System.Text;

using Rekt.StuntDetectors;

[RequireComponent(typeof(VehicleParent))]
public class StuntDetect : MonoBehaviour
{
    #region Not Serialized/Read Only (+Hide In Inspector)
    [HideInInspector]
    public bool DetectStunts = true;
    [HideInInspector]
    public bool ShowScore = true;
    [HideInInspector]
    public bool ShowJump = true;
    [HideInInspector]
    public bool SendDoCooldownPulse = true;
    [HideInInspector]
    public bool SendOnComboEnded = true;

    public System.Action<int, int, int> OnMultiplierIncreased;
    public System.Action<int, bool> OnComboEnded;

    public delegate void MultiplierCooldownPulse(int player, int cooldown);
    [HideInInspector]
    public MultiplierCooldownPulse DoCooldownPulse;

    public delegate void Stunting(int player, bool started);
    [HideInInspector]
    public Stunting DoStuntingState;

    public delegate void DisplayMessage(int player, string message);
    [HideInInspector]
    public DisplayMessage DoDisplayMessage;

    List<ObstacleObject> obstaclesHit = new List<ObstacleObject>();

    [HideInInspector]
    public bool HasReset;

    /// <summary>
    /// The string is rebuilt only when StreakScore or Multiplier differs from the cached pair, so
    /// repeated reads per frame reuse one string. For example, StreakScore 1200 with Multiplier 3
    /// gives the formatted score, a space, then "*3". A multiplier of 0 or 1 gives the score alone,
    /// and a score of zero or less gives an empty string.
    /// </summary>
    public string FormattedStreakScore
    {
        get
        {
            if (StreakScore > 0)
            {
                if (Multiplier > 1)
                {
                    if (StreakScore != cachedStreakScore || Multiplier != cachedMultiplier)
                    {
                        cachedStreakScore = StreakScore;
                        cachedMultiplier = Multiplier;

                        cachedStreakScoreString = string.Format("{0} {1}{2}", NumberFormat.ScoreToString(StreakScore), appendMultiplier, Multiplier);
                    }
                }
                else
                {
                    if (StreakScore != cachedStreakScore || Multiplier != cachedMultiplier)
                    {
                        cachedStreakScore = StreakScore;
                        cachedMultiplier = Multiplier;

                        cachedStreakScoreString = NumberFormat.ScoreToString(StreakScore);
                    }
                }

                return cachedStreakScoreString;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    [HideInInspector]
    public int Multiplier;

    [HideInInspector]
    public string StuntString;

    [HideInInspector]
    public string StreakString;

    [HideInInspector]
    public float TotalScore;

    [HideInInspector]
    public float StreakScore;

    [HideInInspector]
    public float EndRotate;

    [HideInInspector]
    public bool HighJump;

    [HideInInspector]
    public bool FakieJump;

    public bool IsJumping
    {
        get
        {
            return jumpDetector.IsJumping;
        }
    }

    public bool IsDrifting
    {
        get
        {
            return driftDetector.IsDrifting;
        }
    }

    /// <summary>
    /// The -1 sentinels can never equal a positive StreakScore, so the first read with a positive
    /// score always builds the string.
    /// </summary>
    string cachedStreakScoreString = string.Empty;
    int cachedMultiplier = -1;
    float cachedStreakScore = -1f;

    [HideInInspector]
    public List<Stunt> DoneStunts = new List<Stunt>();

    #endregion

    #region Serialized
    [SerializeField]
    private Motor engine;

    [SerializeField]
    private TrailRenderer[] rearLightTrails;
    #endregion

    #region Public
    [SerializeField]
    private float streakCooldownTime = 4f;
    #endregion

    #region Private

    StuntWheelsDetector wheelsDetector;
    StuntJumpDetector jumpDetector;
    StuntDriftDetector driftDetector;
    StuntFlipDetector flipDetector;
    StuntGrindDetector grindDetector;

    float streakEndTime;
    Transform tr;
    Rigidbody rb;
    VehicleParent vp;
    CarInput input;

    bool isStunting;
    bool obstacleContact;
    bool isStreaking = false;
    bool isTakingCheckpointObstacle = false;

    float obstacleHitTime;
    /// <summary>
    /// Seconds after the latest ObstacleHit during which obstacleContact stays true and counts as
    /// stunting in DetectIsStunting.
    /// </summary>
    float obstacleHitTimeCooldown = 1;
    string obstacleHitString;
    string obstacleHitCurrentString;

    /// <summary>
    /// The whole-second cooldown value last seen by CheckStreak, so DoCooldownPulse fires once per
    /// change of second rather than every physics step.
    /// </summary>
    int currentCooldownTime;

    Vector3 lastPos;
    float distanceTraveled;

    Tutorial tut;

    string appendMultiplier = "*";

    StringBuilder streakStringBuilder = new StringBuilder();
    StringBuilder currentStringBuilder = new StringBuilder();

    /// <summary>
    /// RegisterRotation uses these to pair one start call with one end call.
    /// </summary>
    float initRotate;
    bool registeredRotation;

    ModeName selectedMode;
    #endregion

    /// <summary>
    /// While set, DetectIsStunting returns true, so the streak cooldown cannot start.
    /// </summary>
    public void IsTakingCheckpoint(bool taking)
    {
        isTakingCheckpointObstacle = taking;
    }

    /// <summary>
    /// Only the flip detector's streak and DoneStunts are cleared; StreakScore and Multiplier are
    /// kept.
    /// </summary>
    public void ResetStuntFlipProgress()
    {
        flipDetector.EndStreak();
        DoneStunts.Clear();
    }

    /// <summary>
    /// StuntManager is told the increment as the amount and the action is completed at once. This
    /// drops its stored amount for GetMultiplier, so the next call again reports its full increment
    /// as the delta. Multiplier is 0 after EndStreak, so two calls give 2, and a streak of 150.2
    /// then banks ceil(150.2) * 2 = 302.
    /// </summary>
    public void IncreaseMultiplier(int increment = 1)
    {
        if (!DetectStunts)
            return;

        StuntManager.NotifyStunt(vp.PlayerID, ChallengeActionType.GetMultiplier, increment);
        StuntManager.NotifyStuntComplete(vp.PlayerID, ChallengeActionType.GetMultiplier);

        Singleton<Audio>.Instance.PlayFMOD("World/IncreaseMultiplier", false);

        Multiplier += increment;

        if (OnMultiplierIncreased != null)
            OnMultiplierIncreased(vp.PlayerID, increment, Multiplier);
    }

    /// <summary>
    /// The score is added to StreakScore unmultiplied; Multiplier is applied only in EndStreak.
    /// Example: score 10 at velMag 12.3 gives 10 * ceil(12.3) = 130, and 260 while drifting.
    /// </summary>
    public void ObstacleHit(string obstacle, ChallengeActionType type, int score = 10, bool multiplyByVelocity = true)
    {
        float hitScore = score;

        if (multiplyByVelocity)
            hitScore *= Mathf.CeilToInt(vp.velMag);

        string obstacleName = Localization.Instance.StuntsModel.GetText("obstacle-" + obstacle);
        obstacleHitCurrentString = Localization.Instance.StuntsModel.GetFormattedText("adjective-through", new object[] { obstacleName }) + " ";

        if (driftDetector.IsDrifting)
        {
            obstacleHitCurrentString = obstacleHitCurrentString + Localization.Instance.StuntsModel.GetText("adjective-drift") + "! ";
            hitScore *= 2;
        }

        StuntManager.NotifyStunt(vp.PlayerID, type, 1);
        StuntManager.NotifyStuntComplete(vp.PlayerID, type);

        StreakScore += hitScore;

        // Hits are grouped by subject. A repeat hit on the same subject calls OnHit on the
        // existing entry instead of adding a second one.
        ObstacleObject obstacleObject = obstaclesHit.Find(obj => obj.subject == obstacle);

        if (obstacleObject != null)
        {
            obstacleObject.OnHit();
        }
        else
        {
            obstaclesHit.Add(new ObstacleObject(obstacle));
        }

		// The summary is rebuilt from the whole list on every hit. Each entry gets its localized
		// phrase and "! ", then "(*n)" when amountHit is above zero, and ", " before every entry
		// except the first.
		obstacleHitString = string.Empty;

		int i = 0;

		foreach(var obstacleObj in obstaclesHit)
		{
			obstacleHitString += Localization.Instance.StuntsModel.GetFormattedText("adjective-through", new object[] { Localization.Instance.StuntsModel.GetText("obstacle-" + obstacleObj.subject) }) + "! ";

			if (obstacleObj.amountHit > 0)
			{
				obstacleHitString += "(*" + obstacleObj.amountHit + ")";
			}

			if (i < obstaclesHit.Count - 1)
			{
				obstacleHitString += ", ";
			}
			i++;
		}

        // UpdateObstacleContact compares against this timestamp to drop contact after
        // obstacleHitTimeCooldown seconds.
        obstacleHitTime = Time.time;

        obstacleContact = true;
    }

    /// <summary>
    /// Later start calls are ignored until an end call arrives, and an end call without a start
    /// does nothing. Example: a start at 30 and an end at 300 set EndRotate to 270.
    /// </summary>
    public void RegisterRotation(bool start, float rot)
    {
        if (!registeredRotation && start)
        {
            initRotate = rot;
            registeredRotation = true;
        }
        if (!start && registeredRotation)
        {
            EndRotate = Mathf.Abs(initRotate - rot);
            registeredRotation = false;
        }
    }

    public void SetMessage(string s)
    {
        if (DoDisplayMessage != null)
        {
            DoDisplayMessage(vp.PlayerID, s);
        }
    }


    /// <summary>
    /// On success, ceil(StreakScore), times Multiplier when that is above zero, is banked into
    /// TotalScore and reported. On failure the score is discarded. The wreck effects and
    /// notifications happen only if a streak was active, HasReset is false and showEffects is set.
    /// Both paths clear the multiplier, the score, the obstacle text and every detector's streak.
    /// </summary>
    public void EndStreak(bool success = true, bool showEffects = true)
    {
        if (isStreaking && DoStuntingState != null)
        {
            DoStuntingState(vp.PlayerID, false);
        }

        obstaclesHit.Clear();

        // With Multiplier 0 the rounded score is banked as it is, not zeroed.
        float finalScore = Mathf.CeilToInt(StreakScore);
        if (Multiplier > 0)
        {
            finalScore = finalScore * (Multiplier);

            Multiplier = 0;
        }

        if (success)
        {
            if (finalScore > 0)
            {
                Singleton<Audio>.Instance.PlayFMOD("World/ComboBanked", false);
                TotalScore += finalScore;
                Score.Instance.ReportComboFlipsAndSpins(flipDetector.CurrentFlips, flipDetector.CurrentSpins);
                Score.Instance.ReportComboEnded(finalScore);

                StuntManager.NotifyStunt(vp.PlayerID, ChallengeActionType.GetScore, (int)finalScore);
                StuntManager.NotifyStuntComplete(vp.PlayerID, ChallengeActionType.GetScore);

                if (SendOnComboEnded && OnComboEnded != null)
                    OnComboEnded(vp.PlayerID, true);
            }

            // This runs for any active streak that ends successfully, even one whose score was
            // zero.
            if (isStreaking)
                StuntManager.NotifyEndOfStreak(vp.PlayerID);
        }
        else
        {
            if (isStreaking && !HasReset && showEffects)
            {
                Singleton<Audio>.Instance.PlayFMOD("Announcer/Rekt", false);
                Singleton<Audio>.Instance.PlayFMOD("World/ComboLost", false);
                StuntManager.NotifyStunt(vp.PlayerID, ChallengeActionType.GetRekt, 1);
                StuntManager.NotifyStuntComplete(vp.PlayerID, ChallengeActionType.GetRekt);

                StuntManager.NotifyRekt(vp.PlayerID);

                if (OnComboEnded != null)
                    OnComboEnded(vp.PlayerID, false);
            }
        }

        isStreaking = false;

        StreakScore = 0;

        wheelsDetector.EndStreak();
        jumpDetector.EndStreak();
        driftDetector.EndStreak();
        flipDetector.EndStreak();
        grindDetector.EndStreak();

        obstacleHitString = obstacleHitCurrentString = string.Empty;

        // Only a failed streak sets HasReset through ResetIsStunting. That blocks jump detection
        // in FixedUpdate until all four wheels are grounded.
        if (!success)
        {
            ResetIsStunting();
        }
    }

#region --- MonoBehavior ---
    /// <summary>
    /// InitDependencies must come first, because InitDetectors passes vp, tr, rb and input into
    /// each detector's Init.
    /// </summary>
    void Awake()
    {
        InitDependencies();
        InitDetectors();

        selectedMode = PlayerData.SelectedMode;
    }

    /// <summary>
    /// In debug builds the M key adds one multiplier step and the T key banks the current streak.
    /// </summary>
    void Update()
    {
        if (RektBuildParameters.DEBUG_BUILD)
        {
            if (Input.GetKeyDown(KeyCode.M))
                IncreaseMultiplier();

            if (Input.GetKeyDown(KeyCode.T))
                EndStreak(true);
        }
    }
#endregion

    #region --- Initial Setups ---
    void InitDependencies()
    {
        tr = transform;
        rb = GetComponent<Rigidbody>();
        vp = GetComponent<VehicleParent>();
        input = GetComponent<CarInput>();
    }

    /// <summary>
    /// The typed fields take the first matching child of each kind. The loop then initializes every
    /// BaseStuntDetector found, including those five.
    /// </summary>
    void InitDetectors()
    {
        wheelsDetector = GetComponentInChildren<StuntWheelsDetector>();
        jumpDetector = GetComponentInChildren<StuntJumpDetector>();
        driftDetector = GetComponentInChildren<StuntDriftDetector>();
        flipDetector = GetComponentInChildren<StuntFlipDetector>();
        grindDetector = GetComponentInChildren<StuntGrindDetector>();

        BaseStuntDetector[] detectors = GetComponentsInChildren<BaseStuntDetector>();
        for (int i = 0; i < detectors.Length; i++)
        {
            detectors[i].Init(this, vp, tr, rb, input, engine);
        }
    }

    /// <summary>
    /// The children are queried again on each call, so detectors added later are included.
    /// </summary>
    public void MakeStuntStrings(bool enable)
    {
        BaseStuntDetector[] detectors = GetComponentsInChildren<BaseStuntDetector>();

        for (int i = 0; i < detectors.Length; i++)
        {
            detectors[i].SetMakeStrings(enable);
        }
    }
    #endregion

    #region --- Detection Logic ---
    /// <summary>
    /// Detection runs in this order: the HasReset check, the detectors, the tutorial, obstacle
    /// expiry, CheckStreak, then the live text. CheckStreak therefore reads flags the detectors set
    /// in this same step. TotalScore is copied to Score.TotalScore at the end of every step that
    /// gets past the DetectStunts check.
    /// </summary>
    void FixedUpdate()
    {
        if (!DetectStunts)
            return;

        if (HasReset)
        {
            // HasReset stays set until the vehicle has all four wheels grounded.
            if (vp.groundedWheels == 4)
            {
                HasReset = false;

            }
        }

        if (StuntManager.DetectWheelsStatic && !vp.Crashing)
            wheelsDetector.DetectWheels();
           
        // When a detector is disabled by StuntManager or the vehicle is crashing, its Reset method
        // runs instead of detection.
        if (StuntManager.DetectDriftStatic && !vp.Crashing)
            driftDetector.DetectDrift();
        else
            driftDetector.ResetDrift();

        if (StuntManager.DetectGrindStatic && !vp.Crashing)
            grindDetector.DetectGrind();
        else
            grindDetector.ResetGrind();
            
        // HasReset also holds jump detection off, so no jump is counted between a failed streak
        // and a four-wheel landing.
        if ((StuntManager.DetectJumpStatic && !vp.Crashing) && !HasReset)
            jumpDetector.DetectJump();
        else
            jumpDetector.ResetJump();

        if (StuntManager.DetectFlipsStatic && !vp.Crashing)
            flipDetector.DetectFlips();
        else
            flipDetector.ResetFlip();


        if (Singleton<Car>.Instance.Singleplayer && selectedMode == ModeName.Tutorial)
        {
            DetectTutorial();
        }

        UpdateObstacleContact();

        CheckStreak();
        
        if (Singleton<Car>.Instance.Singleplayer)
        {
            BuildCurrentString();
        }

        Score.TotalScore = TotalScore;
    }

    void UpdateObstacleContact()
    {
        // With the default cooldown of 1, contact lasts one second after the latest hit. When it
        // expires, both obstacle strings are emptied, which removes them from StuntString and
        // StreakString.
        obstacleContact = Time.time - obstacleHitTime < obstacleHitTimeCooldown;

        if (!obstacleContact)
            if (!string.IsNullOrEmpty(obstacleHitCurrentString))
                obstacleHitString = obstacleHitCurrentString = string.Empty;
    }

    /// <summary>
    /// The first call only finds and initializes the Tutorial, and later steps feed it. The feed
    /// includes an angular speed test, where a squared magnitude above 1 means above 1 rad/s.
    /// </summary>
    void DetectTutorial()
    {
        if (tut == null)
        {
            tut = FindObjectOfType<Tutorial>();

            if (tut != null)
                tut.Init(vp);
        }
        else
            tut.DetectTutorial(jumpDetector.IsJumping, rb.angularVelocity.sqrMagnitude > 1, Mathf.Abs(vp.SpeedPercentage));
    }

    /// <summary>
    /// The jump score counts only while jumping; the other detector scores are always added.
    /// Example: a jump of 40.2 plus a drift of 10 puts "51" on the first line. Jump and drift text
    /// follow it with no line break between them; grind, flip, wheel and obstacle text each start a
    /// new line. StuntString stays empty when nothing is appended.
    /// </summary>
    void BuildCurrentString()
    {
        currentStringBuilder.Length = 0;
        StuntString = string.Empty;

        float totalScore = 0f;

        if (jumpDetector.IsJumping)
        {
            totalScore += jumpDetector.JumpScore;
        }

        totalScore += driftDetector.DriftScore;
        totalScore += wheelsDetector.TwoWheelScore;
        totalScore += flipDetector.FlipScore;
        totalScore += grindDetector.GrindScore;

        if (totalScore > 0 && ShowScore)
        {
            currentStringBuilder.Append(NumberFormat.ScoreToString(Mathf.CeilToInt(totalScore)));
            currentStringBuilder.AppendLine();
        }

        if (!string.IsNullOrEmpty(jumpDetector.JumpCurrentString) && ShowJump)
        {
            currentStringBuilder.Append(jumpDetector.JumpCurrentString);
        }

        if (driftDetector.DriftCurrentStringBuilder.Length > 0)
        {
            currentStringBuilder.Append(driftDetector.DriftCurrentStringBuilder.ToString());
        }

        if (!string.IsNullOrEmpty(grindDetector.GrindCurrentString))
        {
            currentStringBuilder.AppendLine();
            currentStringBuilder.Append(grindDetector.GrindCurrentString);
        }

        if (flipDetector.flipCurrentStringBuilder.Length > 0)
        {
            currentStringBuilder.AppendLine();
            currentStringBuilder.Append(flipDetector.flipCurrentStringBuilder.ToString());
        }

        if (!string.IsNullOrEmpty(wheelsDetector.WheelCurrentString))
        {
            currentStringBuilder.AppendLine();
            currentStringBuilder.Append(wheelsDetector.WheelCurrentString);
        }


        if (!string.IsNullOrEmpty(obstacleHitCurrentString))
        {
            currentStringBuilder.AppendLine();
            currentStringBuilder.Append(obstacleHitCurrentString);
        }

        if (currentStringBuilder.Length > 0)
            StuntString = currentStringBuilder.ToString();
    }

    void CheckStreak()
    {
        // A crash ends the streak as a failure first, and the checks below then run on the cleared
        // state.
        if (vp.Crashing)
        {
            EndStreak(false);
        }


        bool isStunt = DetectIsStunting();

        // The moment stunting stops is stamped here, and the cooldown below counts from it.
        if (isStunting && !isStunt)
        {
            streakEndTime = Time.time;
        }

        if (!isStunting && isStunt)
        {
            // isStreaking is set again on each new stunt, so a streak still in cooldown continues
            // instead of restarting.
            isStreaking = true;

            if (DoStuntingState != null)
            {
                DoStuntingState(vp.PlayerID, true);
            }
        }

        isStunting = isStunt;
        // Example: with a cooldown time of 4 and stunting ended at t = 10, at t = 11.3 the
        // cooldown is 2.7, which sends one pulse of 3. A pulse of 2 follows once it drops to 2 or
        // below.
        float cooldown = streakCooldownTime - (Time.time - streakEndTime);


        if (cooldown > 0 && !isStunting && isStreaking && StreakScore > 0)
        {
            if (currentCooldownTime != Mathf.CeilToInt(cooldown) && DoCooldownPulse != null && SendDoCooldownPulse)
                DoCooldownPulse(vp.PlayerID, Mathf.CeilToInt(cooldown));

            currentCooldownTime = Mathf.CeilToInt(cooldown);
        }
        else if (!isStunting && isStreaking && cooldown < 0)
        {
            EndStreak(true);
        }
    }

    /// <summary>
    /// Each line comes from one detector, the obstacle list sitting between the grind and wheel
    /// lines. Flip text longer than 60 characters keeps only its last 57, prefixed with "...". For
    /// example, 75 characters become "..." plus characters 19 to 75.
    /// </summary>
    public void BuildStreakString()
    {
        streakStringBuilder.Length = 0;

        if (flipDetector.flipStreakStringBuilder.Length != 0)
        {
            string flips = flipDetector.flipStreakStringBuilder.ToString();
            if (flips.Length > 60)
            {
                flips = "..." + flips.Substring(flips.Length - 57);
            }

            streakStringBuilder.AppendLine(flips);
        }


        if (!string.IsNullOrEmpty(jumpDetector.JumpStreakString))
        {
            streakStringBuilder.AppendLine(jumpDetector.JumpStreakString);
        }

        if (!string.IsNullOrEmpty(driftDetector.DriftStreakString))
        {
            streakStringBuilder.AppendLine(driftDetector.DriftStreakString);
        }

        if (!string.IsNullOrEmpty(grindDetector.GrindStreakString))
        {
            streakStringBuilder.AppendLine(grindDetector.GrindStreakString);
        }

        if (!string.IsNullOrEmpty(obstacleHitString))
        {
            streakStringBuilder.AppendLine(obstacleHitString);
        }

        if (!string.IsNullOrEmpty(wheelsDetector.WheelStreakString))
        {
            streakStringBuilder.AppendLine(wheelsDetector.WheelStreakString);
        }

        StreakString = streakStringBuilder.ToString();
    }

    /// <summary>
    /// The detector flags are cleared directly, so DetectIsStunting is false on the next step.
    /// Grinding, a checkpoint or boosting can still make it true.
    /// </summary>
    void ResetIsStunting()
    {
        HasReset = true;
        isStunting = obstacleContact = isStreaking = false;
        wheelsDetector.OnTwoWheels = false;
        jumpDetector.IsJumping = false;
        driftDetector.IsDrifting = false;
    }

    /// <summary>
    /// A jump counts only when not crashing. Any other listed state, including boosting, keeps the
    /// vehicle stunting and holds off the streak cooldown.
    /// </summary>
    bool DetectIsStunting()
    {
        return ((!vp.Crashing && jumpDetector.IsJumping)
                || driftDetector.IsDrifting
                || grindDetector.IsGrinding
                || wheelsDetector.OnTwoWheels
                || obstacleContact
                || isTakingCheckpointObstacle
                || vp.Boosting);
    }
    #endregion
}
