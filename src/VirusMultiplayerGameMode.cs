/*
 * Runs the virus tag mode: after a five-second delay one player becomes patient zero, and infected
 * players spread the infection by colliding with healthy ones. Each infection changes the car's
 * look and effects and updates camera markers so that infected players see healthy targets but not
 * each other. Points go to the infector and to everyone still healthy. The round finishes once
 * every active car is infected or the time limit runs out, and healthy survivors get a final bonus
 * before players are ranked by points.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[CreateAssetMenu(fileName = "VirusMultiplayerGameMode", menuName = "Multiplayer Game Mode/Virus")]
public class VirusMultiplayerGameMode : BaseMultiplayerGameMode
{
	[NonSerialized] private List<int> infectedPlayers = new List<int>();

	/// <summary>
	/// -1 means no one is infected yet; ResetInfectedPlayers sets it to -1 so that UpdateGame picks
	/// patient zero after the delay.
	/// </summary>
	[NonSerialized] private int patientZero = 0;
	[NonSerialized] private int[] points = new int[4];

	/// <summary>
	/// -1 picks patient zero at random; any other value always chooses that player index.
	/// </summary>
	[SerializeField] private int defaultPatientZero = -1;

	[SerializeField] private int infectPoints = 3;
	[SerializeField] private int outlastPoints = 2;
	[SerializeField] private int survivePoints = 3;
	private float startAfterSeconds = 5f;

	[NonSerialized] private float startTime;

	private void OnEnable()
	{
		Mode = MultiplayerModeName.Virus;
	}

	protected override void OnActivate()
	{
		ResetInfectedPlayers();
		startTime = Time.time;
		for (int i = 0; i < carManager.ActiveCarCount; i++)
		{
			VehicleParent player = carManager.GetVehicleParent(i);
			player.CameraController.SetAllMarkersVisible(false);
		}
	}

	public override void UpdateGame()
	{
		// Runs only once per round, because selection sets patientZero to a player index.
		if (patientZero == -1
			&& Time.time - startTime > startAfterSeconds)
		{
			SelectPatientZero();
		}
	}

	private void SelectPatientZero()
	{
		if (defaultPatientZero == -1)
		{
			// Integer Random.Range leaves out its maximum, so 4 cars give an index from 0 to 3.
			patientZero = UnityEngine.Random.Range(0, carManager.ActiveCarCount);
		}
		else
		{
			patientZero = defaultPatientZero;
		}
		InfectPlayer(-1, patientZero);
	}

	public override void HandlePlayerCollision(int hittingPlayer, int hitPlayer)
	{
		bool hittingPlayerInfected = infectedPlayers.Contains(hittingPlayer);
		bool hitPlayerInfected = infectedPlayers.Contains(hitPlayer);
		// Only a mixed pair spreads the infection, credited to the infected player; two healthy or
		// two infected players do nothing.
		if (hittingPlayerInfected && !hitPlayerInfected)
		{
			InfectPlayer(hittingPlayer, hitPlayer);
		}
		else if (!hittingPlayerInfected && hitPlayerInfected)
		{
			InfectPlayer(hitPlayer, hittingPlayer);
		}

		if (infectedPlayers.Count == carManager.ActiveCarCount)
		{
			FinishGame();
		}
	}

	private void InfectPlayer(int infectingPlayer, int playerID)
	{
		// An infector of -1 marks patient zero, which earns no infect points and triggers no
		// outlast bonus.
		if (infectingPlayer != -1)
		{
			points[infectingPlayer] += infectPoints;
		}
		VehicleParent vehicle = carManager.GetVehicleParent(playerID);
		vehicle.VehicleChanger.Blackout(true);
		vehicle.CarFX.SetVirusParticlesActive(true);
		vehicle.CameraController.SetAllMarkersVisible(true);
		infectedPlayers.Add(playerID);

		Singleton<Audio>.Instance.PlayFMOD("World/Infect", false);

		// Every infected car hides its markers to every other infected car, so only healthy
		// targets stay visible.
		foreach (int infectedPlayer in infectedPlayers)
		{
			VehicleParent infectedVehicle = carManager.GetVehicleParent(infectedPlayer);
			foreach (int otherInfectedPlayer in infectedPlayers)
			{
				if (infectedPlayer == otherInfectedPlayer)
				{
					continue;
				}
				infectedVehicle.CameraController.SetMarkerVisible(carManager.GetVehicleParent(otherInfectedPlayer).tr, false);
			}
		}

		if (infectingPlayer != -1)
		{
			// With the defaults, if player 0 is infected and infects player 1 in a four-player
			// game, player 0 gains 3, players 2 and 3 gain 2 each, and player 1 gets nothing
			// because it is already in the list.
			GiveSurvivingPlayersPoints(outlastPoints);
		}
		Singleton<ArenaEffectsManager>.Instance.ColorController.ChangeToRandomColorGroup();
	}

	private void GiveSurvivingPlayersPoints(int amount)
	{
		for (int i = 0; i < carManager.ActiveCarCount; i++)
		{
			if (!infectedPlayers.Contains(i))
			{
				points[i] += amount;
			}
		}
	}

	public override string GetPlayerScore(int playerID)
	{
		return points[playerID].ToString();
	}

	protected override List<MultiplayerRankingData> CalculateEndScores()
	{
		// Players still healthy at the end get survivePoints, which is 3 by default.
		GiveSurvivingPlayersPoints(survivePoints);
		List<MultiplayerRankingData> rankInfo = new List<MultiplayerRankingData>();
		for (int i = 0; i < carManager.ActiveCarCount; i++)
		{
			MultiplayerRankingData info = new MultiplayerRankingData
			{
				RankHeader = rankHeader,
				PlayerHeader = playerHeader,
				ScoreHeader = scoreHeader,
				Player = i,
				DisplayScoreString = points[i].ToString(),
				SortOnScore = points[i],
				ScoreToCombine = points[i] * 2000f
			};
			rankInfo.Add(info);
		}
		rankInfo.Sort((i1, i2) => i2.SortOnScore.CompareTo(i1.SortOnScore));
		return rankInfo;
	}

	public override void ResetGame()
	{
		ResetInfectedPlayers();
	}

	protected override void OnDeactivate()
	{
		ResetInfectedPlayers();
	}

	private void ResetInfectedPlayers()
	{
		infectedPlayers = new List<int>();
		// points is resized to the player count on every reset.
		points = new int[PlayerData.PlayerCount];
		patientZero = -1;
	}
}
