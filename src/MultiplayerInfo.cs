using UnityEngine;

/// <summary>
/// What tells the local players apart: their colours, and the layers that only their own camera shows
/// (a player's layer) or hides (a player's excluding layer).
/// </summary>
public static class MultiplayerInfo
{
	private const int FirstPlayerLayer = 12;
	private const int FirstExcludingPlayerLayer = 16;

	private static readonly Color[] playerColors =
	{
		new Color(0.95f, 0.25f, 0.2f),
		new Color(0.2f, 0.55f, 0.95f),
		new Color(0.3f, 0.85f, 0.3f),
		new Color(0.95f, 0.8f, 0.2f)
	};

	public static int GetPlayerLayer(int player)
	{
		return FirstPlayerLayer + player;
	}

	public static int GetExcludingPlayerLayer(int player)
	{
		return FirstExcludingPlayerLayer + player;
	}

	public static Color GetPlayerColor(int player)
	{
		return playerColors[player];
	}

	public static string WrapInPlayerColor(int player, string text)
	{
		Color color = GetPlayerColor(player);
		return text.WrapInColor("#" + ((int)(color.r * 255)).ToString("X2") + ((int)(color.g * 255)).ToString("X2") + ((int)(color.b * 255)).ToString("X2"));
	}
}
