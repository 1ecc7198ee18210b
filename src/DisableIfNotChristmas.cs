/*
 * Keeps this GameObject active only during the Christmas event, and checks again each time
 * SpecialEvent raises OnCheckEvent.
 */
using UnityEngine;

public class DisableIfNotChristmas : MonoBehaviour
{
	private void Awake()
	{
		SpecialEvent.OnCheckEvent += SetActivateBasedOnChristmas;
		SetActivateBasedOnChristmas();
	}

	private void OnDestroy()
	{
		SpecialEvent.OnCheckEvent -= SetActivateBasedOnChristmas;
	}

	private void SetActivateBasedOnChristmas()
	{
		base.gameObject.SetActive(SpecialEvent.Christmas);
	}
}
