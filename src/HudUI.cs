/*
 * Every frame, redraws the run from the player vehicle's StuntDetect, a Timer supplied from
 * outside, the ChallengeManager and the Collectible clocks in the scene. Nothing shows until
 * StartGameSession sets the vehicle, because Refresh returns early without one. The clock count is
 * set ahead of time with SetTotalClocks and taken up by the next StartGameSession, and a nonzero
 * count switches the timer text from time remaining to time elapsed. Challenge events are bound
 * for each session and unbound when the manager reports that the session stopped, or at the next
 * session start.
 */
using System.Text;
using DG.Tweening;
using Rekt.Challenges;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The single-player HUD: the run's time, the score, the running combo and the current stunt, the
/// progress of the active challenges, and in free roam the clocks collected. Collecting every clock
/// records the fastest time to do so.
/// </summary>
public class HudUI : GuiState
{
	[SerializeField]
	private Text timerText;

	[SerializeField]
	private Text scoreText;

	[SerializeField]
	private Text streakText;

	[SerializeField]
	private Text stuntText;

	[SerializeField]
	private GameObject clocksContainer;

	[SerializeField]
	private Text clocksText;

	/// <summary>One label per challenge slot.</summary>
	[SerializeField]
	private Text[] challengeTexts;

	[SerializeField]
	private string completedColor = "#3CFF3CFF";

	private Timer timer;
	private VehicleParent vehicle;
	private ChallengeManager challengeManager;
	/// <summary>
	/// Set back to 0 once it is taken up, so a session started without SetTotalClocks has no
	/// clocks.
	/// </summary>
	private int pendingTotalClocks;
	private int totalClocks;
	private int collectedClocks;
	/// <summary>
	/// Makes sure the best time is recorded and the sound played only once per session.
	/// </summary>
	private bool allClocksCollected;
	/// <summary>
	/// Uses scaled Time.time, so elapsed time only counts game time that actually ran.
	/// </summary>
	private float sessionStartTime;

	public void SetTimerReference(Timer timer)
	{
		this.timer = timer;
	}

	/// <summary>The number of clocks to collect in the session started next; none unless set.</summary>
	public void SetTotalClocks(int total)
	{
		pendingTotalClocks = total;
	}

	public void StartGameSession()
	{
		vehicle = Car.Instance.GetVehicleParent();
		sessionStartTime = Time.time;

		totalClocks = pendingTotalClocks;
		// Clears the staged count so it applies to one session only.
		pendingTotalClocks = 0;
		collectedClocks = 0;
		allClocksCollected = false;
		clocksContainer.SetActive(totalClocks > 0);

		// Unbinding first keeps a session started before the last one stopped from subscribing a
		// second time.
		UnbindChallenges();
		// In free roam the manager stays null after the unbind, so every challenge label is
		// hidden.
		if (PlayerData.SelectedMode != ModeName.Freeroam)
		{
			challengeManager = ChallengeManager.Instance;
		}
		if (challengeManager != null)
		{
			challengeManager.OnChallengeFinished += OnChallengeFinished;
			// UnbindChallenges detaches itself, together with OnChallengeFinished, when the
			// session stops.
			challengeManager.OnGamesessionStopped += UnbindChallenges;
		}

		Refresh();
	}

	protected override void OnActivate()
	{
		Refresh();
	}

	protected override void OnUpdate()
	{
		Refresh();
	}

	private void Refresh()
	{
		if (vehicle == null)
		{
			return;
		}

		UpdateTimer();
		StuntDetect stunts = vehicle.StuntDetect;
		scoreText.text = NumberFormat.ScoreToString(stunts.TotalScore);
		streakText.text = stunts.FormattedStreakScore;
		stuntText.text = stunts.StuntString;
		UpdateClocks();
		UpdateChallenges();
	}

	private void UpdateTimer()
	{
		if (totalClocks > 0)
		{
			// Free roam: the time taken so far is what counts.
			timerText.text = TimeHelper.FormatDetailed(ElapsedTime);
		}
		else if (timer != null)
		{
			// With neither clocks nor a timer, the text keeps its last value.
			timerText.text = timer.Remaining();
		}
	}

	/// <summary>Seconds of play since the session started (pauses stop the game's clock).</summary>
	private float ElapsedTime
	{
		get { return Time.time - sessionStartTime; }
	}

	private void UpdateClocks()
	{
		if (totalClocks <= 0)
		{
			return;
		}

		// Clocks disappear when they are collected, so the ones still active are the ones left.
		int left = 0;
		// Searches the whole scene on every frame while clocks are counted.
		foreach (Collectible collectible in FindObjectsOfType<Collectible>())
		{
			if (collectible.Subject == Collectible.Type.Clock)
			{
				left++;
			}
		}
		// For example, with 5 clocks in total and 2 left, 3 are collected; the clamp gives 0 if 7
		// were left.
		int collected = Mathf.Clamp(totalClocks - left, 0, totalClocks);
		// The label only pops when the count changes, not on every frame.
		if (collected != collectedClocks)
		{
			collectedClocks = collected;
			clocksText.transform.DOKill(true);
			clocksText.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f);
		}
		clocksText.text = collectedClocks + "/" + totalClocks;

		if (collectedClocks == totalClocks && !allClocksCollected)
		{
			allClocksCollected = true;
			float time = ElapsedTime;
			// Only a faster time replaces the stored one; for example, 95.5 s beats a stored 120
			// s.
			if (time < PlayerData.CollectAllClocksTime)
			{
				PlayerData.CollectAllClocksTime = time;
			}
			Singleton<Audio>.Instance.PlayFMOD("UI/ChallengedCompleted");
		}
	}

	private void UpdateChallenges()
	{
		ChallengeInstance[] challenges = challengeManager != null ? challengeManager.ActiveChallenges : null;
		for (int i = 0; i < challengeTexts.Length; i++)
		{
			// Labels past the number of active challenges are hidden; for example, with 3 labels
			// and 2 challenges the third is hidden.
			ChallengeInstance challenge = challenges != null && i < challenges.Length ? challenges[i] : null;
			challengeTexts[i].gameObject.SetActive(challenge != null);
			if (challenge != null)
			{
				challengeTexts[i].text = ChallengeText(challenge);
			}
		}
	}

	private string ChallengeText(ChallengeInstance challenge)
	{
		// A non-empty name from the extension takes the place of the formatted title.
		string title = challenge.Extension != null ? challenge.Extension.GetOverrideName() : null;
		if (string.IsNullOrEmpty(title))
		{
			title = challenge.FormattedTitle;
		}
		// A finished challenge shows only its title in color, with no counts.
		if (challenge.IsFinished)
		{
			return StringHelper.WrapInColor(title, completedColor);
		}

		var text = new StringBuilder(title);
		if (challenge.Descriptor.ShowHUDProgress)
		{
			for (int i = 0; i < challenge.ActionTargetCounts.Length; i++)
			{
				// Each action adds its floored counts; for example, 2.7 of 5 reads as "  2/5".
				text.Append("  ").Append(Mathf.FloorToInt(challenge.ActionCurrentCounts[i]))
					.Append('/').Append(Mathf.FloorToInt(challenge.ActionTargetCounts[i]));
			}
		}
		return text.ToString();
	}

	private void OnChallengeFinished(int slot, ChallengeInstance challenge)
	{
		Singleton<Audio>.Instance.PlayFMOD("UI/ChallengedCompleted");
		// Guards against slots that have no label.
		if (slot >= 0 && slot < challengeTexts.Length)
		{
			Transform label = challengeTexts[slot].transform;
			label.DOKill(true);
			label.DOPunchScale(Vector3.one * 0.3f, 0.3f);
		}
	}

	private void UnbindChallenges()
	{
		if (challengeManager != null)
		{
			challengeManager.OnChallengeFinished -= OnChallengeFinished;
			challengeManager.OnGamesessionStopped -= UnbindChallenges;
			// Cleared so that a second call does nothing.
			challengeManager = null;
		}
	}
}
