using UnityEngine;

/// <summary>
/// Drives the arena's light show from the players' play: the lights glow brighter with the highest combo
/// multiplier, change colour group each time it passes another multiplierStep, flash on jumps and banked
/// combos, and dim in dark mode (the night cheat).
/// </summary>
public class ArenaEffectsManager : Singleton<ArenaEffectsManager>
{
	private const int MaxPlayers = 4;

	[SerializeField]
	private ColorController colorController;
	/// <summary>
	/// The colour group changes each time the highest multiplier passes another step of this size
	/// </summary>
	[SerializeField]
	private int multiplierStep = 5;
	/// <summary>
	/// Extra brightness per multiplier point, and its ceiling
	/// </summary>
	[SerializeField]
	private float glowPerMultiplier = 0.05f;
	[SerializeField]
	private float maxGlow = 1f;
	[SerializeField]
	private float jumpFlash = 0.3f;
	[SerializeField]
	private float comboFlash = 1f;
	/// <summary>
	/// How fast a flash fades, per second
	/// </summary>
	[SerializeField]
	private float flashFade = 2f;
	[SerializeField]
	private float darkmodeBrightness = 0.25f;

	private readonly int[] multipliers = new int[MaxPlayers];
	private bool darkmode;
	private float flash;

	public ColorController ColorController
	{
		get
		{
			if (colorController == null)
			{
				// Callers use it unguarded: an arena without lit surfaces gets one that colours nothing
				colorController = GetComponentInChildren<ColorController>();
				if (colorController == null)
				{
					colorController = gameObject.AddComponent<ColorController>();
				}
			}
			return colorController;
		}
	}

	public bool Darkmode
	{
		get { return darkmode; }
		set
		{
			darkmode = value;
			ApplyIntensity();
		}
	}

	public void ReportMultiplier(int player, int multiplier)
	{
		if (player < 0 || player >= MaxPlayers)
		{
			return;
		}

		int previousStep = HighestMultiplier() / Mathf.Max(1, multiplierStep);
		multipliers[player] = multiplier;

		if (HighestMultiplier() / Mathf.Max(1, multiplierStep) > previousStep)
		{
			ColorController.ChangeToRandomColorGroup();
		}

		ApplyIntensity();
	}

	public void ResetMultiplier(int player, bool success)
	{
		if (player < 0 || player >= MaxPlayers)
		{
			return;
		}

		multipliers[player] = 0;

		if (success)
		{
			flash = Mathf.Max(flash, comboFlash);
		}

		ApplyIntensity();
	}

	public void ReportJump()
	{
		flash = Mathf.Max(flash, jumpFlash);
		ApplyIntensity();
	}

	private void Update()
	{
		if (flash > 0f)
		{
			flash = Mathf.Max(0f, flash - flashFade * Time.deltaTime);
			ApplyIntensity();
		}
	}

	private int HighestMultiplier()
	{
		int highest = 0;
		for (int i = 0; i < multipliers.Length; i++)
		{
			highest = Mathf.Max(highest, multipliers[i]);
		}
		return highest;
	}

	private void ApplyIntensity()
	{
		float glow = Mathf.Min(maxGlow, HighestMultiplier() * glowPerMultiplier);
		float brightness = (darkmode ? darkmodeBrightness : 1f) * (1f + glow + flash);
		ColorController.SetIntensity(brightness);
	}
}
