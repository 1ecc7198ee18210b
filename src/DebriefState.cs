/*
 * Runs the post-run debrief screen. While the state is active it listens to the briefing UI's
 * next, coin-doubler and challenge-collected events. It tallies the base coins of each collected
 * challenge and pays the doubled amount at once. It offers a coin-doubler ad through a button, or
 * through a one-time confirm popup after enough earlier debriefs. A completed ad pays the tallied
 * base coins again and lets the UI double rewards not yet collected.
 */
using UnityEngine;

public class DebriefState : State
{
	[SerializeField]
	private TimedBriefingUI briefingUI;

	[SerializeField]
	private ConfirmWidgetUI confirmWidgetUI;

	/// <summary>
	/// Number of eligible debriefs that only advance the seen counter: visits with the counter at
	/// 0, 1 and 2 increment it, and the next eligible visit can show the popup.
	/// </summary>
	private int amountBeforePopup = 3;

	private int collectedCoins;

	private bool showCoinDoublerPopup;

	private int completedChallenges;

	protected override void OnActivate()
	{
		briefingUI.OnNextClicked += OnNextClicked;
		briefingUI.OnCoinDoublerClicked += OnCoinDoublerClicked;
		briefingUI.OnChallengeCollected += OnChallengeCollected;
		briefingUI.SetupDebrief();
		briefingUI.SetActive(true);
		// The seen counter only advances on free-to-play builds with a collectable challenge,
		// because ShouldShowCoinDoublerPopup is only called on this branch.
		if (PlatformDependent.FreeToPlay && briefingUI.AnyChallengeCollectable)
		{
			showCoinDoublerPopup = ShouldShowCoinDoublerPopup();
		}
		else
		{
			showCoinDoublerPopup = false;
		}
		briefingUI.SetCoinDoubleButtonActive(PlatformDependent.FreeToPlay && !PlayerData.CoinDoubler && briefingUI.AnyChallengeCollectable);
		// Reset on each activation so an earlier debrief's tally can't be paid by this ad or
		// counted toward the three-challenge check.
		collectedCoins = 0;
		completedChallenges = 0;
	}

	private bool ShouldShowCoinDoublerPopup()
	{
		if (PlayerData.CoinDoubler)
		{
			return false;
		}
		// Once the doubler was clicked, by button or popup, neither is offered again in later
		// debriefs.
		if (PlayerData.GetBool(PlayerData.Keys.CLICKED_COIN_DOUBLER, false))
		{
			return false;
		}
		int timesSeen = PlayerData.GetInt(PlayerData.Keys.SEEN_COIN_DOUBLER, 0);
		if (timesSeen < amountBeforePopup)
		{
			PlayerData.SetInt(PlayerData.Keys.SEEN_COIN_DOUBLER, timesSeen + 1);
			return false;
		}
		return true;
	}

	private void OnConfirmWatchCoinDoublerAd()
	{
		OnCoinDoublerClicked();
	}

	private void OnCoinDoublerClicked()
	{
		PlayerData.SetBool(PlayerData.Keys.CLICKED_COIN_DOUBLER, true);
		briefingUI.SetCoinDoubleButtonActive(false);
		// An ad error re-enables the button so the player can try again.
		Singleton<Advertisement>.Instance.ShowAd(OnAdvertisementCompleted, reason => OnConfirmAdError(), 128);
	}

	protected override void OnDeactivate()
	{
		briefingUI.OnNextClicked -= OnNextClicked;
		briefingUI.OnCoinDoublerClicked -= OnCoinDoublerClicked;
		briefingUI.OnChallengeCollected -= OnChallengeCollected;
		briefingUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void OnChallengeCollected(int reward, int coinDoubledReward)
	{
		// The base reward is kept for a later ad payout, while the doubled value is credited now.
		collectedCoins += reward;
		completedChallenges++;
		Coins.Add(coinDoubledReward);
		if (showCoinDoublerPopup)
		{
			// Marking clicked and clearing the flag limits the popup to this one showing, here and
			// in every later debrief.
			PlayerData.SetBool(PlayerData.Keys.CLICKED_COIN_DOUBLER, true);
			showCoinDoublerPopup = false;
			confirmWidgetUI.Show("confirm-ad-coindoubler", true, OnConfirmWatchCoinDoublerAd, delegate
			{
			}, TextAnchor.UpperCenter, true);
		}
	}

	private void OnConfirmAdError()
	{
		briefingUI.SetCoinDoubleButtonActive(true);
	}

	private void OnAdvertisementCompleted()
	{
		Singleton<Audio>.Instance.PlayFMOD("UI/CoinExplode");
		// Zeroed after paying so a second completion can't pay the same tally twice.
		if (collectedCoins > 0)
		{
			Coins.Add(collectedCoins);
			collectedCoins = 0;
		}
		briefingUI.DoubleFinishedUncollectedChallengeRewards();
	}

	private void OnNextClicked()
	{
		// Only exactly three counted collections sets CompletedAllChallenges.
		stateMachine.GotoState<ScoreState, ScoreState.Data>(new ScoreState.Data
		{
			CompletedAllChallenges = (completedChallenges == 3)
		});
	}
}
