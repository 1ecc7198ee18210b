/*
 * Runs a capture-the-crown round in which a single crown spawns five units above the multiplayer
 * spawn center. Whoever holds the crown has their own countdown, starting at
 * PlayerData.MultiplayerCrownTime, drained every frame until it reaches zero and the game
 * finishes. Crown pickups, car-to-car collisions and obstacle hits move the crown between
 * crownedPlayer and the dropped state. previousCrownedPlayer and uncrownTime stop the player who
 * just lost the crown from grabbing it straight back. End scores rank players by the least time
 * left.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CrownMultiplayerGameMode", menuName = "Multiplayer Game Mode/Crown")]
public class CrownMultiplayerGameMode : BaseMultiplayerGameMode
{
	[SerializeField] private CollectibleCrown crownPrefab;
	[SerializeField] private Color markerColor;

	/// <summary>
	/// Seconds after a drop during which the player who dropped the crown cannot take it back.
	/// </summary>
	private float crownCooldown = 0.5f;

	[System.NonSerialized] private float[] playerTime;
	/// <summary>
	/// -1 means nobody holds the crown; UpdateGame only drains time while this is a player index.
	/// </summary>
	[System.NonSerialized] private int crownedPlayer = -1;
	[System.NonSerialized] private int previousCrownedPlayer;
	[System.NonSerialized] private float uncrownTime;
	[System.NonSerialized] private CollectibleCrown crown;

	private void OnEnable()
	{
		Mode = MultiplayerModeName.CaptureTheCrown;
	}

	protected override void OnActivate()
	{
		if (crown == null)
		{
			crown = GameObject.Instantiate(crownPrefab);
		}
		crown.Setup(Positions.MultiplayerSpawnCenter.position + Vector3.up * 5, Crown_OnPlayerHit);
		carManager.SetAllPlayerMarkersVisible(false);

		// Every player starts with the full crown time, and each player's camera gets a marker
		// pointing at the crown.
		playerTime = new float[carManager.ActiveCarCount];

		for (int i = 0; i < playerTime.Length; i++)
		{
			playerTime[i] = PlayerData.MultiplayerCrownTime;
			VehicleParent player = carManager.GetVehicleParent(i);
			player.CameraController.AddMarker(crown.MarkerTarget, markerColor);
		}
	}

	public override void UpdateGame()
	{
		if (crownedPlayer != -1)
		{
			if (playerTime[crownedPlayer] > 0)
			{
				playerTime[crownedPlayer] -= Time.deltaTime;
				// Clamped so the shown time never goes below zero; the next frame then sees 0 and
				// calls FinishGame.
				playerTime[crownedPlayer] = Mathf.Max(0f, playerTime[crownedPlayer]);
			}
			else
			{
				FinishGame();
			}
		}
	}

	public override string GetPlayerScore(int playerID)
	{
		return string.Format("{0:0.0}", playerTime[playerID]) + " " + Singleton<Localization>.Instance.LocalizationModel.GetText("hud-label-time");
	}

	public override void HandlePlayerCollision(int hittingPlayer, int hitPlayer)
	{
		// Touching the holder passes the crown to whoever touched, and a holder who hits someone
		// gives it to the hit player; a collision between two uncrowned players changes nothing.
		if (crownedPlayer == hitPlayer)
		{
			CrownPlayer(hittingPlayer);
		}
		else if (crownedPlayer == hittingPlayer)
		{
			CrownPlayer(hitPlayer);
		}
	}

	public override void HandleObstacleCollision(int hittingPlayer)
	{
		if (crownedPlayer == hittingPlayer)
		{
			UncrownPlayer();
			Singleton<ArenaEffectsManager>.Instance.ColorController.ChangeToRandomColorGroup();
		}
	}


	protected override System.Collections.Generic.List<MultiplayerRankingData> CalculateEndScores()
	{
		System.Collections.Generic.List<MultiplayerRankingData> rankInfo = new System.Collections.Generic.List<MultiplayerRankingData>();

		for (int i = 0; i < PlayerData.PlayerCount; i++)
		{
			rankInfo.Add(new MultiplayerRankingData
			{
				RankHeader = rankHeader,
				PlayerHeader = playerHeader,
				ScoreHeader = scoreHeader,
				Player = i,
				DisplayScoreString = string.Format("{0:0.0}", playerTime[i]) + " " + Singleton<Localization>.Instance.LocalizationModel.GetText("hud-label-time"),
				SortOnScore = playerTime[i],
				ScoreToCombine = (PlayerData.MultiplayerCrownTime - playerTime[i]) * 100f
			});
		}

		// Ascending sort, so the least remaining time ranks first, e.g. 2.0s left beats 7.5s.
		// ScoreToCombine is time held times 100, e.g. a 30s start with 7.5s left gives 2250.
		rankInfo.Sort((i1, i2) => i1.SortOnScore.CompareTo(i2.SortOnScore));
		return rankInfo;
	}

	protected override void OnDeactivate()
	{
		Cleanup();
	}

	public override void ResetGame()
	{
		Cleanup();
	}

	private void Cleanup()
	{
		previousCrownedPlayer = crownedPlayer = -1;
		if (crown != null)
		{
			crown.Destroy();
		}
	}

	private void Crown_OnPlayerHit(int playerID)
	{
		CrownPlayer(playerID);
	}

	private void CrownPlayer(int playerID)
	{
		// The player who just dropped the crown cannot retake it within crownCooldown, e.g. after
		// a drop at 10.0s a hit at 10.3s is ignored, while one at 10.6s succeeds.
		if (playerID == previousCrownedPlayer
			&& Time.time - uncrownTime < crownCooldown)
		{
			return;
		}
		// Uncrowning first shows the old holder's crown marker again and records
		// previousCrownedPlayer before the new holder is set.
		UncrownPlayer();
		crownedPlayer = playerID;
		VehicleParent player = carManager.GetVehicleParent(crownedPlayer);
		// The new holder's own marker to the crown is hidden, because the crown is now on their
		// car.
		player.CameraController.SetMarkerVisible(crown.MarkerTarget, false);
		player.StuntDetect.ObstacleHit("crown", Rekt.Challenges.ChallengeActionType.CollectCoins, 10, true);
		crown.AttachToPlayer(player);
		Singleton<ArenaEffectsManager>.Instance.ColorController.ChangeToRandomColorGroup();
	}

	private void UncrownPlayer()
	{
		if (crownedPlayer != -1)
		{
			carManager.GetVehicleParent(crownedPlayer).CameraController.SetMarkerVisible(crown.MarkerTarget, true);
		}
		// The drop time is recorded even when nobody held the crown.
		uncrownTime = Time.time;
		crown.Drop();
		previousCrownedPlayer = crownedPlayer;
		crownedPlayer = -1;
	}
}
