/*
 * Runs a timed checkpoint race as a challenge extension asset. ChallengeStart picks one track from
 * Tracks by instanceIndex, derives a time limit from that track's RaceTrackData, and instantiates
 * one checkpoint prefab per track child, inactive and subscribed to HandleWaypointReached.
 * Reaching index 0 starts the countdown that Update decrements, reaching the last index while
 * running completes the race, and running out of time fails it through ChallengeStop, which
 * unsubscribes and destroys the spawned checkpoints. UpdateCurrentWaypoint activates checkpoints
 * one at a time in order, and GetOverrideName formats one of four localized titles from the shared
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "WaypointCollectionExtension", menuName = "Challenge Extensions/Waypoint")]
public class WaypointRaceExtension : BaseChallengeExtension
{
    /// <summary>
    /// Each track's children are the checkpoint placeholders in race order, and the track itself
    /// must carry a RaceTrackData component.
    /// </summary>
    public List<Transform> Tracks;
    private List<GameObject> spawnedCheckpoints = new List<GameObject>();
    private List<Waypoint> waypoints = new List<Waypoint>();

    [Header("Mid-Air Prefabs")]
    [SerializeField]
    private GameObject midairStartPrefab;
    [SerializeField]
    private GameObject midairCheckpointPrefab;
    [SerializeField]
    private GameObject midairFinishPrefab;

    [Header("Ground Prefabs")]
    [SerializeField]
    private GameObject startPrefab;
    [SerializeField]
    private GameObject checkpointPrefab;
    [SerializeField]
    private GameObject finishPrefab;

    private int currentWaypointIndex = 0;
    /// <summary>
    /// Replaced by the track's computed limit at start, and reused by the titles and the
    /// elapsed-time calculation.
    /// </summary>
    private float maxTime = 20;
    private float time;
    private bool challengeRunning = false;
    private bool completed = false;
    private bool failed = false;

    private string titleStart;
    private string titleInProgress;
    private string titleFailed;
    private string titleCompleted;


    /// <summary>
    /// Lifts only non-midair start and finish checkpoints upward.
    /// </summary>
    public float groundHeightOffset = 7;
    public override void ChallengeStart()
    {
        base.ChallengeStart();

        // State lives on a reusable asset, so every start resets it before spawning.
        currentWaypointIndex = 0;
        waypoints.Clear();
        spawnedCheckpoints.Clear();
        challengeRunning = false;
        failed = false;
        completed = false;

        titleStart = Singleton<Localization>.Instance.LocalizationModel.GetText("challenges-race-start");
        titleInProgress = Singleton<Localization>.Instance.LocalizationModel.GetText("challenges-race-in-progress");
        titleFailed = Singleton<Localization>.Instance.LocalizationModel.GetText("challenges-race-failed");
        titleCompleted = Singleton<Localization>.Instance.LocalizationModel.GetText("challenges-race-completed");


        if (Tracks != null && Tracks.Count > 0)
        {
            //select track
            int selectIndex = instanceIndex % Tracks.Count;
            // Tracks cycle by instance, so with 3 tracks instance 4 uses track 1.
            Transform selectedTrack = Tracks[selectIndex];

            //determine difficulty
            RaceTrackData track = selectedTrack.GetComponent<RaceTrackData>();
            // Counts completed cycles through the track list. Example with 3 tracks, steps 3,
            // minTime 20 and maxTime 40: instance 4 gives step 1, fraction 0.5 and a limit of 30;
            // instance 7 gives fraction 1 and a limit of 20, and later instances stay clamped
            // there.
            float difficultyStep = Mathf.Floor(instanceIndex / Tracks.Count);
            float fraction = Mathf.Clamp01(difficultyStep / Mathf.Max(1, track.steps - 1));
            time = maxTime = Mathf.Round(track.minTime + (1 - fraction) * (track.maxTime - track.minTime));


            for (int i = 0; i < selectedTrack.childCount; i++)
            {
                GameObject checkPointPlaceholder = selectedTrack.GetChild(i).gameObject;
                WaypointData data = checkPointPlaceholder.GetComponent<WaypointData>();

                GameObject prefab = checkpointPrefab;

                // Midair placeholders use the midair prefab set; the first child gets a start
                // prefab and the last a finish prefab, and a one-child track ends up with a finish
                // because that check runs second.
                if (data != null && data.Midair)
                {
                    //mid air
                    prefab = midairCheckpointPrefab;

                    if (i == 0)
                    {
                        prefab = midairStartPrefab;
                    }

                    if (i == selectedTrack.childCount - 1)
                    {
                        prefab = midairFinishPrefab;
                    }
                }
                else
                {

                    if (i == 0)
                    {
                        prefab = startPrefab;
                    }

                    if (i == selectedTrack.childCount - 1)
                    {
                        prefab = finishPrefab;
                    }
                }

                GameObject checkpoint = GameObject.Instantiate(prefab);

                Waypoint waypoint = checkpoint.GetComponent<Waypoint>();
                // Removed again in ChallengeStop.
                waypoint.waypointReached += HandleWaypointReached;
                checkpoint.transform.position = checkPointPlaceholder.transform.position;
                checkpoint.transform.rotation = checkPointPlaceholder.transform.rotation;

                if (i == 0 || i == selectedTrack.childCount -1)
                {
                    if (data == null || !data.Midair)
                    {
                        checkpoint.transform.position += new Vector3(0, groundHeightOffset);
                    }
                }


                // Start faces the next placeholder and finish faces away from the previous one;
                // midair middle checkpoints face the next one, while ground middle checkpoints
                // keep the placeholder rotation and turn only their arrow child. Middle indices
                // are never last, so i + 1 is valid there.
                if (i == 0 && selectedTrack.childCount >= 2)
                {
                    Vector3 lookDirection = selectedTrack.GetChild(i + 1).position - checkpoint.transform.position;
                    checkpoint.transform.rotation = Quaternion.LookRotation(lookDirection, Vector3.up);
                }
                else if (i == selectedTrack.childCount - 1 && selectedTrack.childCount >= 2)
                {
                    Vector3 lookDirection = checkpoint.transform.position - selectedTrack.GetChild(i - 1).position;
                    checkpoint.transform.rotation = Quaternion.LookRotation(lookDirection, Vector3.up);
                }
                else if (data != null && data.Midair)
                {
                    Vector3 lookDirection = selectedTrack.GetChild(i+1).position - checkpoint.transform.position;
                    checkpoint.transform.rotation = Quaternion.LookRotation(lookDirection, Vector3.up);
                }
                else
                {
                    GameObject arrow = GameObjectHelper.FindChildByName(checkpoint, "arrow", true, false);
                    if (arrow != null)
                    {
                        Vector3 lookDirection = selectedTrack.GetChild(i + 1).position - checkpoint.transform.position;
                        arrow.transform.rotation = Quaternion.LookRotation(lookDirection, Vector3.up);
                    }
                }


                //add to waypoint stuff
                waypoints.Add(waypoint);
                spawnedCheckpoints.Add(checkpoint);


                // Spawned hidden so UpdateCurrentWaypoint can reveal them one at a time.
                checkpoint.SetActive(false);
            }
        }
        // With no tracks the lists are empty and nothing is activated; otherwise this activates
        // the start checkpoint.
        UpdateCurrentWaypoint();
    }

    public override void Update()
    {
        if (challengeRunning)
        {
            time -= Time.deltaTime;

            // A count equal to the list size means every checkpoint was reached, so the timeout
            // only fails an unfinished race.
            if (time <= 0 && currentWaypointIndex != waypoints.Count)
            {
                failed = true;
                ChallengeStop();
                Singleton<Audio>.Instance.PlayFMOD("World/CheckpointRaceFailed", false);
            }
        }
    }

    public override void ChallengeStop()
    {
        foreach (GameObject checkpoint in spawnedCheckpoints)
        {
            if (checkpoint != null)
            {
                Waypoint waypoint = checkpoint.GetComponent<Waypoint>();

                waypoint.waypointReached -= HandleWaypointReached;
            }
            Destroy(checkpoint);
        }

        spawnedCheckpoints.Clear();
        challengeRunning = false;

        base.ChallengeStop();
    }

    public override string GetOverrideName()
    {
        // Checked in priority order: failed, running, completed, then the idle start title.
        if (failed)
        {
            return string.Format(titleFailed, maxTime);
        }

        if (challengeRunning && completed == false)
        {
            return string.Format(titleInProgress, currentWaypointIndex, waypoints.Count, time);
        }

        if (completed)
        {
            // Shows elapsed time, for example 30 - 8.4 = 21.6 seconds.
            return string.Format(titleCompleted, maxTime - time);
        }

        return string.Format(titleStart, maxTime);
    }

    private void HandleWaypointReached(Waypoint waypoint)
    {
        int index = waypoints.IndexOf(waypoint);

        Singleton<Audio>.Instance.PlayFMOD("World/CheckpointReached", false);

        // The finish only completes the race while the timer runs, so touching it before the start
        // or after a failure does nothing.
        if (index == 0)
        {
            challengeRunning = true;
        }
        else if (challengeRunning && index == waypoints.Count-1)
        {
            completed = true;
            challengeRunning = false;
            OnFinished();
        }

        // Advances only when the reached waypoint is the expected one, so repeated or out-of-order
        // hits don't skip ahead.
        if (index == currentWaypointIndex)
        {
            currentWaypointIndex++;
        }

        UpdateCurrentWaypoint();
    }


    private void UpdateCurrentWaypoint()
    {
        // After reaching index 0 the counter is 1: waypoint 0 is hidden, waypoint 1 shows its
        // marker and is activated. Once the counter equals the count, only the last waypoint is
        // hidden.
        if (currentWaypointIndex > 0)
        {
            waypoints[currentWaypointIndex-1].Hide();

            if (currentWaypointIndex < waypoints.Count)
            {
                waypoints[currentWaypointIndex ].ShowMarker();
            }
        }

        if (currentWaypointIndex < waypoints.Count)
        {
            spawnedCheckpoints[currentWaypointIndex].SetActive(true);
        }
    }
}
