/*
 * Registers a Party game mode asset that does nothing on activation or deactivation and returns no
 * ranking list.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "PartyMultiplayerGameMode", menuName = "Multiplayer Game Mode/Party")]
public class PartyMultiplayerGameMode : BaseMultiplayerGameMode
{
	protected override System.Collections.Generic.List<MultiplayerRankingData> CalculateEndScores()
	{
		return null;
	}

	protected override void OnActivate()
	{
	}

	protected override void OnDeactivate()
	{
	}
}
