/*
 * Drives a bar that fills toward the next target after a run: the score needed to unlock the next
 * car or, once every spinner car is owned, the level's highscore. Setup must run first: it creates
 * the FMOD fill sound, reads the carried-over points and picks the target. StartTween then
 * animates from zero to the session score, and SkipTween jumps to the end. Every step goes through
 * SetCurrentScore, which fires the reached-target flash once and redraws the bar and texts. On
 * completion the leftover points are written back to PlayerData and the caller's callback runs.
 * Stop releases the sound instance.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class NextTargetWidgetUI : MonoBehaviour
{
	[SerializeField]
	private Image progressBarParent;

	[SerializeField]
	private RectTransform progressBar;

	[SerializeField]
	private Text infoText;

	[SerializeField]
	private Text amountText;

	[EventRef]
	public string FillBarEvent;

	private System.Action onTweenComplete;

	private FMOD.Studio.EventInstance fillBarEventInstance;

	/// <summary>
	/// Session score passed to StartTween. It is the tween's end value and the fallback divisor in
	/// PercentageToGoal when there is no positive goal.
	/// </summary>
	private float setScore;

	private float currentScore;

	/// <summary>
	/// Points carried over from earlier runs toward the next car. Forced to zero when the target is
	/// the highscore.
	/// </summary>
	private float initialLeftOverScore;

	private float neededScoreForTarget;

	private string neededScoreForTargetText = string.Empty;

	/// <summary>
	/// Latch that makes ReachedTarget fire at most once per Setup.
	/// </summary>
	private bool targetReached;

	private string targetReachedText = string.Empty;

	private bool multiplayer;

	private bool targetIsHighscore;

	private Tweener progressTween;

	/// <summary>
	/// Stays -1 when the target is the highscore; OnScoreTweenComplete uses this to tell the two
	/// cases apart.
	/// </summary>
	private int firstUnavailableCar = -1;

	public bool Tweening => progressTween != null && progressTween.IsPlaying();

	/// <summary>
	/// Creates a new FMOD instance on every call, so each Setup needs a matching Stop.
	/// </summary>
	public void Setup(System.Action onComplete, bool multiplayer = false)
	{
		onTweenComplete = onComplete;
		fillBarEventInstance = RuntimeManager.CreateInstance(FillBarEvent);
		currentScore = 0f;
		initialLeftOverScore = PlayerData.LeftOverPoints;
		neededScoreForTarget = 0f;
		firstUnavailableCar = -1;
		targetReached = false;
		this.multiplayer = multiplayer;
		SetTarget();
	}

	public void StartTween(float score)
	{
		setScore = score;
		ShowProgressToTarget();
	}

	public void SkipTween()
	{
		// Completes without callbacks so that OnScoreTweenComplete runs exactly once, through the
		// explicit call below.
		progressTween.Complete(withCallbacks: false);
		SetCurrentScore(setScore);
		OnScoreTweenComplete();
	}

	public void Stop()
	{
		fillBarEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		fillBarEventInstance.release();
	}

	private void ShowProgressToTarget()
	{
		if (setScore > 0f)
		{
			// Duration grows with the score: 0 gives 2s, 500000 gives 2.5s, and 1000000 or more
			// gives 3s.
			float duration = Mathf.Lerp(2f, 3f, Mathf.Clamp01(setScore / 1000000f));
			TweenScoreTextTo(setScore, duration);
		}
		else
		{
			// A zero or negative score draws the bar once, with no tween.
			SetCurrentScore(setScore);
		}
	}

	private void SetTarget()
	{
		targetIsHighscore = Singleton<Car>.Instance.AllCarsInSpinnerOwned();
		bool hasLeaderboard = Score.LevelToLeaderboard(PlayerData.SelectedLevel) != LevelLeaderboard.None;
		if (multiplayer)
		{
			if (targetIsHighscore)
			{
				// In multiplayer with a highscore target, the widget shows only if the level has a
				// leaderboard and multiplayer mode 0 is selected. In single player the widget's
				// active state is left as it is.
				gameObject.SetActive(hasLeaderboard && PlayerData.MultiplayerSelectedMode == 0);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}
		if (gameObject.activeSelf)
		{
			if (targetIsHighscore)
			{
				// Carried-over points count only toward cars, so they are cleared for a highscore
				// target.
				SetLeftOverPoints(0f);
				initialLeftOverScore = 0f;
				if (multiplayer)
				{
					neededScoreForTarget = Singleton<Score>.Instance.GetMultiplayerHighscore(PlayerData.SelectedLevel);
					targetReachedText = Singleton<Localization>.Instance.LocalizationModel.GetText("score-coop-new-highscore");
				}
				else
				{
					neededScoreForTarget = Singleton<Score>.Instance.GetLevelLeaderboardData(PlayerData.SelectedLevel).Score;
					targetReachedText = Singleton<Localization>.Instance.LocalizationModel.GetText("score-highscore");
				}
				neededScoreForTargetText = Singleton<Localization>.Instance.LocalizationModel.GetText("score-neededforhighscore");
				firstUnavailableCar = -1;
			}
			else
			{
				neededScoreForTargetText = Singleton<Localization>.Instance.LocalizationModel.GetText("score-car-required");
				targetReachedText = Singleton<Localization>.Instance.LocalizationModel.GetText("score-car-new");
				firstUnavailableCar = Singleton<Car>.Instance.FirstUnavailableCar();
				neededScoreForTarget = Singleton<Car>.Instance.GetRequiredScoreToUnlock(firstUnavailableCar);
			}
			// Initial fill: a car target starts pre-filled by the carried-over points (300 of 1000
			// gives 0.3). A highscore target or a non-positive requirement starts empty.
			if (targetIsHighscore)
			{
				SetProgressBar(0f, 0f);
			}
			else if (neededScoreForTarget > 0f)
			{
				SetProgressBar(initialLeftOverScore / neededScoreForTarget, initialLeftOverScore);
			}
			else
			{
				SetProgressBar(0f, initialLeftOverScore);
			}
		}
	}

	private void TweenScoreTextTo(float score, float duration)
	{
		// The fill sound plays only when the final score passes 40% of the goal. Pitch is 2.4
		// divided by the duration, so 2s gives 1.2 and 3s gives 0.8; longer fills sound lower.
		if (PercentageToGoal(score) > 0.4f)
		{
			float pitch = 2.4f / Mathf.Clamp(duration, 2f, 3f);
			fillBarEventInstance.setPitch(pitch);
			fillBarEventInstance.start();
		}
		// Tweens from currentScore, which is 0 after Setup. Each update is routed through
		// SetCurrentScore.
		progressTween = DOTween.To(() => currentScore, delegate(float x)
		{
			SetCurrentScore(x);
		}, score, duration).SetEase(Ease.OutCubic).OnComplete(OnScoreTweenComplete);
	}

	private void SetCurrentScore(float score)
	{
		currentScore = score;
		float percentage = PercentageToGoal(currentScore);
		// The first crossing of 100% cuts the fill sound and triggers the flash. Later frames skip
		// this because of the targetReached latch.
		if (percentage >= 1f && !targetReached)
		{
			fillBarEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			ReachedTarget();
		}
		if (targetIsHighscore)
		{
			SetProgressBar(percentage, currentScore);
		}
		else
		{
			// A car target shows the carried-over points plus the session score. A highscore
			// target shows the session score alone, since its leftover is zero.
			SetProgressBar(percentage, currentScore + initialLeftOverScore);
		}
	}

	/// <summary>
	/// Fraction of the goal, clamped to 0..1 and including carried-over points: leftover 200,
	/// needed 1000 and score 300 give 0.5. With no positive goal the score is measured against
	/// setScore, so the bar reaches full as the tween ends.
	/// </summary>
	private float PercentageToGoal(float score)
	{
		float result = 0f;
		if (neededScoreForTarget > 0f)
		{
			result = Mathf.Clamp01((score + initialLeftOverScore) / neededScoreForTarget);
		}
		else if (setScore > 0f)
		{
			result = Mathf.Clamp01(score / setScore);
		}
		return result;
	}

	private void OnScoreTweenComplete()
	{
		fillBarEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		// For a car target, the leftover becomes 0 if the car was reached; otherwise the running
		// total is kept for the next run, for example 200 + 300 stores 500.
		if (firstUnavailableCar != -1)
		{
			if (targetReached)
			{
				SetLeftOverPoints(0f);
			}
			else
			{
				SetLeftOverPoints(currentScore + initialLeftOverScore);
			}
		}
		else
		{
			SetLeftOverPoints(0f);
		}
		if (onTweenComplete != null)
		{
			onTweenComplete();
		}
	}

	private void SetProgressBar(float percentage, float score)
	{
		progressBar.localScale = new Vector3(percentage, 1f, 1f);
		// The "needed" text stays until the bar is full. A zero score keeps it even at 100%.
		infoText.text = (percentage < 1f || score == 0f) ? neededScoreForTargetText : targetReachedText;
		if (targetIsHighscore)
		{
			// Highscore target: shows "score / highscore" until it is beaten, then the score
			// alone.
			if (percentage < 1f && score < neededScoreForTarget)
			{
				amountText.text = $"<color=red>{NumberFormat.ScoreToString(score)}</color> / {NumberFormat.ScoreToString(neededScoreForTarget)}";
			}
			else
			{
				amountText.text = $"<color=red>{NumberFormat.ScoreToString(score)}</color>";
			}
		}
		else
		{
			// Car target: the shown score is capped at the requirement, so 1200 of 1000 reads 1000
			// / 1000.
			amountText.text = $"<color=red>{NumberFormat.ScoreToString(Mathf.Min(score, neededScoreForTarget))}</color> / {NumberFormat.ScoreToString(neededScoreForTarget)}";
		}
	}

	private void SetLeftOverPoints(float leftOver)
	{
		// Floored and never negative: 499.7 stores 499, and -5 stores 0.
		PlayerData.LeftOverPoints = Mathf.FloorToInt(Mathf.Max(leftOver, 0f));
	}

	private void ReachedTarget()
	{
		targetReached = true;
		// If the goal is reached at a zero score, as when carried-over points alone cover it, only
		// the latch is set and the flash is skipped.
		if (currentScore > 0f)
		{
			Singleton<Audio>.Instance.PlayFMOD("UI/FillBarComplete", false);
			progressBarParent.DOKill();
			// A zero-length tween snaps to white, then fades to black over 0.3s. DOKill first
			// cancels any flash still running.
			progressBarParent.DOColor(Color.white, 0f).OnComplete(delegate
			{
				progressBarParent.DOColor(Color.black, 0.3f);
			});
		}
	}
}
