using UnityEngine;

/// <summary>
/// Marks the middle of a level's multiplayer area and holds the spawn points around it
/// (Positions.FindPositions reads both).
/// </summary>
public class MultiplayerSpawnCenter : MonoBehaviour
{
	public Transform[] MultiplayerSpawn;
}
