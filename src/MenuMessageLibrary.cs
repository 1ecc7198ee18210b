using UnityEngine;

/// <summary>
/// The messages the main menu can show, in the order they are offered, and how many play sessions must
/// pass between two of them.
/// </summary>
[CreateAssetMenu(menuName = "Menu Message Library")]
public class MenuMessageLibrary : ScriptableObject
{
	[SerializeField]
	private int sessionsBetweenMessages = 3;

	[SerializeField]
	private MenuMessageData[] messages = new MenuMessageData[0];

	public int SessionsBetweenMessages
	{
		get { return sessionsBetweenMessages; }
	}

	public MenuMessageData[] Messages
	{
		get { return messages; }
	}
}
