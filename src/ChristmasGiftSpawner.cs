/*
 * Scatters collectible gifts over flat ground in Timed mode during the Christmas event, until the
 * sled car is won. Start works out the positions in advance, and SpawnIfNeeded creates one gift at
 * each position and listens for hits. The tenth hit since the last ResetGifts wins the sled.
 * ResetGifts destroys the gifts but keeps the positions, so later rounds reuse the same spots.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ChristmasGiftSpawner : MonoBehaviour
{
	[SerializeField]
	private string groundTag = "Ground";

	private int gridSize = 50;

	private int totalGiftAmount = 20;

	private int neededGiftAmount = 10;

	[SerializeField]
	private CollectibleGift giftPrefab;

	private List<Vector3> spawnPositions = new List<Vector3>();

	private List<CollectibleGift> spawnedGifts = new List<CollectibleGift>();

	[SerializeField]
	private LayerMask groundMask;

	private int foundAmount;

	private bool ShouldSpawn
	{
		get
		{
			if (PlayerData.SelectedMode == ModeName.Timed && SpecialEvent.Christmas)
			{
				// This turns false once the sled is owned, so no more gifts appear after it is
				// won.
				return !Singleton<Car>.Instance.IsCarAvailable("sled");
			}
			return false;
		}
	}

	public void ResetGifts()
	{
		if (spawnedGifts != null && spawnedGifts.Count > 0)
		{
			spawnedGifts.ForEach(delegate(CollectibleGift x)
			{
				UnityEngine.Object.Destroy(x.gameObject);
			});
			spawnedGifts.Clear();
		}
		foundAmount = 0;
	}

	public void SpawnIfNeeded()
	{
		if (ShouldSpawn)
		{
			if (spawnPositions == null || spawnPositions.Count == 0)
			{
				GenerateSpawnPositions();
			}
			foreach (Vector3 spawnPosition in spawnPositions)
			{
				CollectibleGift gift = UnityEngine.Object.Instantiate(giftPrefab, spawnPosition, Quaternion.identity, transform);
				gift.OnHit += OnGiftHit;
				spawnedGifts.Add(gift);
			}
		}
	}

	private void OnGiftHit()
	{
		foundAmount++;
		// The test uses equality, so the win fires only once even if more of the 20 gifts are hit.
		if (foundAmount == neededGiftAmount)
		{
			Singleton<Car>.Instance.WinCarById("sled");
			Singleton<Audio>.Instance.PlayFMOD("World/WinCarDuringGame");
		}
	}

	private void Start()
	{
		if (ShouldSpawn)
		{
			GenerateSpawnPositions();
		}
	}

	/// <summary>
	/// Samples a 50x50 grid over the ground collider's bounds, shrunk by 20 units on x and z. Each
	/// sample casts down 300 units from y=250, with triggers included, and hits on BlockSpawnpoint
	/// are skipped. Each flat hit is stored with a random offset of up to 6 units per axis. Twenty
	/// of these are then drawn with replacement, so spots can repeat, and at least one flat hit
	/// must exist.
	/// </summary>
	private void GenerateSpawnPositions()
	{
		GameObject ground = GameObject.FindGameObjectWithTag(groundTag);
		BoxCollider groundCollider = ground.GetComponent<BoxCollider>();
		float offset = 20f;
		Vector3 topRight = groundCollider.bounds.center + new Vector3(groundCollider.bounds.extents.x - offset, 0f, groundCollider.bounds.extents.z - offset);
		Vector3 bottomLeft = groundCollider.bounds.center - new Vector3(groundCollider.bounds.extents.x - offset, 0f, groundCollider.bounds.extents.z - offset);
		List<Vector3> flatPositions = new List<Vector3>();
		spawnPositions = new List<Vector3>();
		for (int i = 0; i < gridSize; i++)
		{
			for (int j = 0; j < gridSize; j++)
			{
				Vector3 testPosition = new Vector3(Mathf.Lerp(topRight.x, bottomLeft.x, (float)i / gridSize), 250f, Mathf.Lerp(topRight.z, bottomLeft.z, (float)j / gridSize));
				if (!Physics.Raycast(new Ray(testPosition, -Vector3.up), out var hitInfo, 300f, groundMask, QueryTriggerInteraction.Collide))
				{
					continue;
				}
				if (hitInfo.collider.CompareTag("BlockSpawnpoint"))
				{
					continue;
				}
				float radius = 6f;
				if (OnFlatSurface(hitInfo.point, radius))
				{
					flatPositions.Add(hitInfo.point + new Vector3(Random.insideUnitCircle.x * radius, 0f, Random.insideUnitCircle.y * radius));
				}
			}
		}
		for (int k = 0; k < totalGiftAmount; k++)
		{
			spawnPositions.Add(flatPositions[Random.Range(0, flatPositions.Count)]);
		}
	}

	/// <summary>
	/// Casts four 10-unit rays down from 1 unit above points at 0, 90, 180 and 270 degrees around
	/// the point. The surface is flat only if all four hit within 1 unit of the point's height.
	/// </summary>
	private bool OnFlatSurface(Vector3 point, float distance)
	{
		int pings = 4;
		float angle = 360 / pings;
		int confirmationCount = 0;
		for (int i = 0; i < pings; i++)
		{
			Vector3 adjacentPoint = point + new Vector3(Mathf.Sin(i * angle * Mathf.Deg2Rad), 0f, Mathf.Cos(i * angle * Mathf.Deg2Rad)) * distance;
			Ray ray = new Ray(adjacentPoint + Vector3.up, Vector3.down);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo, 10f, groundMask) && Mathf.Abs(hitInfo.point.y - point.y) < 1f)
			{
				confirmationCount++;
			}
		}
		return confirmationCount == pings;
	}
}
