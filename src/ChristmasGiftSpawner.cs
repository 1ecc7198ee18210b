using System;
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
				CollectibleGift item = UnityEngine.Object.Instantiate(giftPrefab, spawnPosition, Quaternion.identity, base.transform);
				item.OnHit += OnGiftHit;
				spawnedGifts.Add(item);
			}
		}
	}

	private void OnGiftHit()
	{
		foundAmount++;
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

	private void GenerateSpawnPositions()
	{
		GameObject gameObject = GameObject.FindGameObjectWithTag(groundTag);
		BoxCollider component = gameObject.GetComponent<BoxCollider>();
		float num = 20f;
		Vector3 vector = component.bounds.center + new Vector3(component.bounds.extents.x - num, 0f, component.bounds.extents.z - num);
		Vector3 vector2 = component.bounds.center - new Vector3(component.bounds.extents.x - num, 0f, component.bounds.extents.z - num);
		List<Vector3> list = new List<Vector3>();
		spawnPositions = new List<Vector3>();
		for (int i = 0; i < gridSize; i++)
		{
			for (int j = 0; j < gridSize; j++)
			{
				Vector3 vector3 = new Vector3(Mathf.Lerp(vector.x, vector2.x, (float)i / (float)gridSize), 250f, Mathf.Lerp(vector.z, vector2.z, (float)j / (float)gridSize));
				if (!Physics.Raycast(new Ray(vector3, -Vector3.up), out var hitInfo, 300f, groundMask, QueryTriggerInteraction.Collide))
				{
					continue;
				}
				if (hitInfo.collider.CompareTag("BlockSpawnpoint"))
				{
					continue;
				}
				float num2 = 6f;
				if (OnFlatSurface(hitInfo.point, num2))
				{
					list.Add(hitInfo.point + new Vector3(Random.insideUnitCircle.x * num2, 0f, Random.insideUnitCircle.y * num2));
				}
			}
		}
		for (int k = 0; k < totalGiftAmount; k++)
		{
			spawnPositions.Add(list[Random.Range(0, list.Count)]);
		}
	}

	private bool OnFlatSurface(Vector3 point, float distance)
	{
		int num = 4;
		float num2 = 360 / num;
		int num3 = 0;
		for (int i = 0; i < num; i++)
		{
			Vector3 vector = point + new Vector3(Mathf.Sin((float)i * num2 * ((float)Math.PI / 180f)), 0f, Mathf.Cos((float)i * num2 * ((float)Math.PI / 180f))) * distance;
			Ray ray = new Ray(vector + Vector3.up, Vector3.down);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo, 10f, groundMask) && Mathf.Abs(hitInfo.point.y - point.y) < 1f)
			{
				num3++;
			}
		}
		return num3 == num;
	}
}
