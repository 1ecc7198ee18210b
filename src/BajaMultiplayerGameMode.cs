/*
 * Runs a checkpoint-collection race across several players. On activation it samples flat ground
 * points over the ground collider, creates one checkpoint object and points every car's camera
 * marker at it. When a player hits the checkpoint, that player's total and change counter go up.
 * Reaching the target count finishes the game; otherwise the checkpoint is flagged, and UpdateGame
 * moves it after a short delay to a random point that is away from the cars and from the
 * checkpoint's current spot. End scores rank players by how many checkpoints they collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BajaMultiplayerGameMode", menuName = "Multiplayer Game Mode/Baja")]
public class BajaMultiplayerGameMode : BaseMultiplayerGameMode
{
    [SerializeField]
    private string groundTag = "Ground";

    [SerializeField]
    private LayerMask groundMask;

    [SerializeField]
    private LayerMask vehicleMask;

    [SerializeField]
    private CollectibleBaja checkpointPrefab;

    /// <summary>
    /// Samples per axis of the spawn grid, so 30 means 900 downward raycasts.
    /// </summary>
    private int gridSize = 30;
    /// <summary>
    /// Seconds UpdateGame waits after activation or a pickup before it moves the checkpoint.
    /// </summary>
    private float checkpointSpawnCooldown = .1f;

    /// <summary>
    /// Per-player totals indexed by player, rebuilt at ActiveCarCount length on every reset.
    /// </summary>
    [NonSerialized]
    private int[] collectedCheckpoints;

    /// <summary>
    /// Pickups since the last GetPlayerScoreChange call for each player; reading a value clears it.
    /// </summary>
    [NonSerialized]
    private int[] collectedCheckpointsChange;

    /// <summary>
    /// True while the checkpoint is waiting to be moved; UpdateGame does nothing while it is false.
    /// </summary>
    [NonSerialized]
    private bool spawnCheckpoint;

    /// <summary>
    /// A single instance that is moved after each pickup rather than created again.
    /// </summary>
    [NonSerialized]
    private CollectibleBaja checkpoint;

    [NonSerialized]
    private List<Vector3> spawnPositions = new List<Vector3>();

    [NonSerialized]
    private float timer;

    private void OnEnable()
    {
        // Sets Mode before the base class uses it, for example in the score-header key that
        // Initialize builds.
        Mode = MultiplayerModeName.Baja;
    }

    protected override void OnActivate()
    {
        // The arrays must exist before any pickup callback indexes them.
        ResetCollectedCheckpoints();

        GenerateSpawnPositions();
        // This only creates the object if none exists, and it stays at the prefab position until
        // the first UpdateGame move.
        SpawnCheckpoint();

        for (int i = 0; i < carManager.ActiveCarCount; i++)
        {
            VehicleParent playerCar = carManager.GetVehicleParent(i);
            // Hides existing markers and then adds one white marker that follows the checkpoint,
            // so the checkpoint must already exist here.
            playerCar.CameraController.SetAllMarkersVisible(false);
            playerCar.CameraController.AddMarker(checkpoint.transform, Color.white);
        }

        // Makes the first UpdateGame call place the checkpoint on a spawn point once the cooldown
        // passes.
        spawnCheckpoint = true;
    }

    protected override void OnDeactivate()
    {
        ResetCollectedCheckpoints();
        // The destroyed object still counts as null under Unity's equality check, so the next
        // SpawnCheckpoint creates a new one.
        RemoveCheckpoint();
    }

    protected override void OnFinished()
    {
        RemoveCheckpoint();
    }

    public override void ResetGame()
    {
        ResetCollectedCheckpoints();
        RemoveCheckpoint();
    }

    public override void UpdateGame()
    {
        if (!spawnCheckpoint)
            return;

        timer += Time.deltaTime;

        // Uses a strict comparison, so at 60 fps the move happens on about the seventh frame (7 ×
        // 0.0167 ≈ 0.117 > 0.1).
        if (timer > checkpointSpawnCooldown)
        {
            timer = 0;
            checkpoint.MoveTo(GetFreeSpawnPosition());
            spawnCheckpoint = false;
        }
    }

    protected override List<MultiplayerRankingData> CalculateEndScores()
    {
        List<MultiplayerRankingData> scoreDataList = new List<MultiplayerRankingData>();

        // Indexes arrays sized by ActiveCarCount, so PlayerCount must not be larger than that.
        for (int p = 0; p < PlayerData.PlayerCount; p++)
        {
            MultiplayerRankingData data = new MultiplayerRankingData
            {
                RankHeader = rankHeader,
                PlayerHeader = playerHeader,
                ScoreHeader = scoreHeader,

                Player = p,
                DisplayScoreString = collectedCheckpoints[p].ToString(),
                SortOnScore = collectedCheckpoints[p],
                ScoreToCombine = (collectedCheckpoints[p] * 2000)
            };

            scoreDataList.Add(data);
        }

        // Sorts from highest to lowest. List.Sort is not stable, so players with equal counts can
        // come out in any order.
        scoreDataList.Sort((i1, i2) => i2.SortOnScore.CompareTo(i1.SortOnScore));

        return scoreDataList;
    }

    public override string GetPlayerScore(int playerID)
    {
        // Formats the score as collected/target, for example "3/10".
        return string.Format("{0}/{1}", collectedCheckpoints[playerID], PlayerData.MultiplayerCheckpoints);
    }

    public override string GetPlayerScoreChange(int playerID, out bool scoreChanged)
    {
        int change = collectedCheckpointsChange[playerID];
        scoreChanged = change != 0;
        // Clearing on read means each pickup is reported once. Two pickups between polls give
        // "+2"; the next poll gives "0" with scoreChanged false.
        collectedCheckpointsChange[playerID] = 0;
        return string.Format("{0}{1}", change > 0 ? "+" : string.Empty, change);
    }

    private void SpawnCheckpoint()
    {
        if (checkpoint == null)
        {
            checkpoint = Instantiate(checkpointPrefab);
            checkpoint.Setup(OnPlayerHitCheckpoint);
        }
    }

    private void OnPlayerHitCheckpoint(int playerIndex)
    {
        collectedCheckpoints[playerIndex]++;
        collectedCheckpointsChange[playerIndex]++;
        Audio.Instance.PlayFMOD("World/CheckpointReached", false);
        ArenaEffectsManager.Instance.ColorController.ChangeToRandomColorGroup();

        // At the target the game ends right away and the checkpoint is not flagged to move.
        if (collectedCheckpoints[playerIndex] >= PlayerData.MultiplayerCheckpoints)
        {
            FinishGame();
        }
        else
        {
            spawnCheckpoint = true;
        }
    }

    private void RemoveCheckpoint()
    {
        if (checkpoint != null)
        {
            Destroy(checkpoint.gameObject);
        }
    }

    private void ResetCollectedCheckpoints()
    {
        collectedCheckpoints = new int[carManager.ActiveCarCount];
        collectedCheckpointsChange = new int[carManager.ActiveCarCount];
    }

    private Vector3 GetFreeSpawnPosition()
    {
        // Random.Range with integers excludes the upper bound. With no spawn positions it returns
        // 0 and the index below throws.
        int rand = UnityEngine.Random.Range(0, spawnPositions.Count);
        Vector3 newPoint = spawnPositions[rand];

        // The name is inverted: the value stays true while searching and turns false once a point
        // passes both checks.
        bool free = true;
        int nrOfTries = 0;
        float minDistanceFromCars = 100;
        float minDistanceFromCheckPoint = 100;

        // After 10 failed retries, the last point drawn is returned even if it failed the checks.
        while (free && nrOfTries < 10)
        {
            // A point is accepted only when no vehicle collider lies within 100 units and it is
            // more than 100 units from the checkpoint's current position.
            if (!Physics.CheckSphere(newPoint, minDistanceFromCars, vehicleMask) && Vector3.Distance(newPoint, checkpoint.transform.position) > minDistanceFromCheckPoint)
            {
                free = false;
            }
            else
            {
                nrOfTries++;
                rand = UnityEngine.Random.Range(0, spawnPositions.Count);
                newPoint = spawnPositions[rand];
            }
        }

        return newPoint;
    }

    private void GenerateSpawnPositions()
    {
        // Requires an object with groundTag that carries a BoxCollider.
        GameObject ground = GameObject.FindGameObjectWithTag(groundTag);
        BoxCollider groundCollider = ground.GetComponent<BoxCollider>();

        float offset = 20;
        // Insets the area by 20 units on each side. For example, centre (0,0,0) and extents 200
        // give corners (180,0,180) and (-180,0,-180).
        Vector3 topRight = groundCollider.bounds.center + new Vector3(groundCollider.bounds.extents.x - offset, 0, groundCollider.bounds.extents.z - offset);
        Vector3 bottomLeft = groundCollider.bounds.center - new Vector3(groundCollider.bounds.extents.x - offset, 0, groundCollider.bounds.extents.z - offset);

        spawnPositions = new List<Vector3>();

        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                // The t value runs from 0 to 29/30, so the grid stops one step short of
                // bottomLeft. Rays start at height 250.
                Vector3 testPosition = new Vector3(Mathf.Lerp(topRight.x, bottomLeft.x, (i / (float)gridSize)), 250, Mathf.Lerp(topRight.z, bottomLeft.z, (j / (float)gridSize)));

                RaycastHit hit;

                Ray ray = new Ray(testPosition, -Vector3.up);
                Debug.DrawRay(ray.origin, ray.direction * 300, Color.magenta, 1);

                // Rays 300 long reach down to y = -50. Trigger colliders on groundMask also count,
                // which lets tagged BlockSpawnpoint volumes reject a cell.
                if (Physics.Raycast(ray, out hit, 300, groundMask, QueryTriggerInteraction.Collide))
                {
                    if (hit.collider.CompareTag("BlockSpawnpoint"))
                    {
                        continue;
                    }

                    float radius = 3;

                    if (OnFlatSurface(hit.point, radius))
                    {
                        // Offsets the point by up to radius in x and z, using two separate circle
                        // samples. The offset point is not checked again for flatness.
                        spawnPositions.Add(hit.point + new Vector3(UnityEngine.Random.insideUnitCircle.x * radius, 0, UnityEngine.Random.insideUnitCircle.y * radius));
                        Debug.DrawRay(spawnPositions[spawnPositions.Count - 1], Vector3.up, Color.green, 10);
                    }
                }
            }
        }
    }

    private bool OnFlatSurface(Vector3 point, float distance)
    {
        int pings = 4;
        // Integer division gives 90, so the probes sit at 0, 90, 180 and 270 degrees.
        float angle = 360 / pings;

        int confirmationCount = 0;

        for (int i = 0; i < pings; i++)
        {
            // Probe offsets are (0,0,d), (d,0,0), (0,0,-d) and (-d,0,0) around the point.
            Vector3 adjacentPoint = point + new Vector3(Mathf.Sin(i * angle * Mathf.Deg2Rad), 0, Mathf.Cos(i * angle * Mathf.Deg2Rad)) * distance;
            // Starting 1 unit up with a 10-unit range, each probe finds ground down to 9 units
            // below the point.
            Ray ray = new Ray(adjacentPoint + Vector3.up, Vector3.down);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 10, groundMask))
            {
                if (Mathf.Abs(hit.point.y - point.y) < 1)
                {
                    confirmationCount++;
                }
            }
        }

        // Every probe must hit ground within 1 unit of the point's height; a single miss rejects
        // the point.
        return confirmationCount == pings;
    }
}
