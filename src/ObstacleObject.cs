/*
 * Counts hits for one subject, starting at one when created.
 */
using UnityEngine;

public class ObstacleObject
{
	public string subject;
	public int amountHit;

	public ObstacleObject(string subject)
	{
		this.subject = subject;
		amountHit = 1;
	}

	public void OnHit()
	{
		amountHit++;
	}
}
