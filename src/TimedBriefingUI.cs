/*
 * Timed-mode briefing and debriefing screen that clones a hidden template into one
 * ChallengePanelItem per non-null active challenge. Setup refreshes the coin, difficulty and
 * completed counters and clears existing cards. OnActivate then builds the cards in the mode given
 * by isDebrief and subscribes to coin, platform and doubler events, which are dropped on
 * deactivation. On the briefing, directional input cycles the cards' skip buttons. On the debrief,
 * submit collects rewards one card at a time, and next appears once every finished reward has been
 * zeroed.
 */
using DG.Tweening;
using Rekt.Challenges;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimedBriefingUI : BaseBriefingUI
{
	public Action OnCoinDoublerClicked;
	public Action<int, int> OnChallengeCollected;

	public bool AnyChallengeCollectable
	{
		get
		{
			return activeItems.FindIndex(x => x.CanCollect == true) != -1;
		}
	}

	/// <summary>
	/// Slot 0 sits at -panelSpacing, slot 1 at 0 and slot 2 at +panelSpacing.
	/// </summary>
	[SerializeField] int panelSpacing = 260;

	[SerializeField]
	private ChallengePanelItem templatePanelItem;
	[SerializeField] 
	private GameObject topbarStartscreen;
	[SerializeField] 
	private Text coinsInventoryTxt;
	[SerializeField] 
	private Text difficultyInfoTxt;
	[SerializeField] 
	private Text completedInfoTxt;
	[SerializeField]
	private RectTransform inventoryCoinTarget;
	[SerializeField]
	private Button coinDoublerButton;

	private List<ChallengePanelItem> activeItems = new List<ChallengePanelItem>();

	public override void SetupBriefing()
	{
		base.SetupBriefing();

		InitVisuals(isDebrief);

		// Cards built by an earlier activation are destroyed here; the next OnActivate creates
		// them again for the current mode.
		DestroyActiveItems();
    }

	public override void SetupDebrief()
	{
		base.SetupDebrief();

		InitVisuals(isDebrief);

		DestroyActiveItems();
    }

	public void DoubleFinishedUncollectedChallengeRewards()
	{
		foreach (ChallengePanelItem item in activeItems)
		{
			item.DoubleCoinReward();
		}
	}

	public void SetCoinDoubleButtonActive(bool active)
	{
		difficultyInfoTxt.gameObject.SetActive(!active);
		coinDoublerButton.gameObject.SetActive(active);
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		templatePanelItem.gameObject.SetActive (false);
	}

	protected override void OnActivate()
	{
		base.OnActivate ();

		CreateActiveItems(isDebrief);

		Coins.OnCoinsUpdated += OnCoinsUpdated;
		Singleton<Localization>.Instance.OnPlatformChanged += OnPlatformChanged;
		coinDoublerButton.onClick.AddListener (OnCoinDoublerButton);
	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();

		Coins.OnCoinsUpdated -= OnCoinsUpdated;
		Singleton<Localization>.Instance.OnPlatformChanged -= OnPlatformChanged;
		coinDoublerButton.onClick.RemoveListener(OnCoinDoublerButton);
	}

	private void OnPlatformChanged(Localization.Platform platform)
	{
		foreach (ChallengePanelItem item in activeItems)
		{
			item.UpdateCopy();
		}
	}

	protected override void OnSubmitInput()
	{
		// Submit only acts on the debrief. Each press collects the first card with a visible
		// collect button. Next fires only when no card is collectable and the next button is
		// shown.
		if (!isDebrief)
		{
			return;
		}

		foreach (ChallengePanelItem item in activeItems)
		{
			if (item && item.CanCollect)
			{
				item.Collect();
				return;
			}
		}
		
		if (nextButton.gameObject.activeSelf)
		{
			OnNextClicked();
		}
	}

	protected override void OnNavigateInput(MoveDirection direction)
	{
		if (isDebrief)
		{
			return;
		}

		switch (direction)
		{
			case MoveDirection.Left:
				{
					SelectSkipButton(-1);
				}
				break;
			case MoveDirection.Right:
				{
					SelectSkipButton(1);
				}
				break;
			case MoveDirection.Up:
				{
					// Up passes a move of 0, which reselects the current card's skip button, or
					// the first one if none was selected.
					SelectSkipButton(0);
				}
				break;
			case MoveDirection.Down:
				{
					EventSystem.current.SetSelectedGameObject(playButton.gameObject);
				}
				break;
		}
	}

	private void SelectSkipButton(int move)
	{
		// Indices here are positions in this filtered list of skippable cards, not slots.
		List<ChallengePanelItem> skippable = activeItems.FindAll(x => x.CanSkip);
		if (skippable == null || skippable.Count == 0)
		{
			return;
		}

		int selected = 0;
		for (int i = 0; i < skippable.Count; ++i)
		{
			if (skippable[i].SkipSelected)
			{
				selected = i;
			}
			skippable[i].DeselectSkipButton();
		}

		// Wraps at both ends: with three skippable cards, moving right from 2 gives 0 and moving
		// left from 0 gives 2.
		selected += move;
		if (move > 0)
		{
			if (selected >= skippable.Count)
			{
				selected = 0;
			}
		}
		else if (move < 0)
		{
			if (selected < 0)
			{
				selected = skippable.Count - 1;
			}
		}

		skippable[selected].SelectSkipButton();
	}

	private void InitVisuals(bool isEndScreen)
	{
		coinsInventoryTxt.text = NumberFormat.ScoreToString(Coins.Amount);

		string difficulty = Singleton<Localization>.Instance.LocalizationModel.GetText("levelselect-level-name-" + PlayerData.SelectedLevel.ToString().ToLower());
		string cap = Singleton<Localization>.Instance.LocalizationModel.GetText("challenges-difficulty-" + Singleton<ChallengeManager>.Instance.CurrentLevelCap().ToLower());
    
		difficultyInfoTxt.text = difficulty + " * " + cap;
		completedInfoTxt.text = Singleton<Level>.Instance.ChallengeManager.GetTotalCompletedCount(LevelName.None).ToString();
		playButton.gameObject.SetActive(!isEndScreen);
		// On the end screen, next stays hidden until all rewards are claimed; OnChallengeCollect
		// shows it later.
		nextButton.gameObject.SetActive(isEndScreen && AllRewardsClaimed());
		SetCoinDoubleButtonActive(false);
	}

	private void OnCoinsUpdated()
	{
		coinsInventoryTxt.DOKill();
		coinsInventoryTxt.DOText(NumberFormat.ScoreToString(Coins.Amount), 0.5f, false, ScrambleMode.Numerals)
			.SetEase(Ease.InQuad).SetDelay(0.75f);
	}

	private void DestroyActiveItems()
	{
		foreach (ChallengePanelItem item in activeItems)
		{
			if (item)
			{
				Destroy(item.gameObject);
			}
		}
		
		activeItems.Clear();
	}

	private void CreateActiveItems(bool isEndScreen)
	{
		if ((Singleton<ChallengeManager>.Instance == null) || (Singleton<ChallengeManager>.Instance.ActiveChallenges == null))
		{
			Debug.Log("CreateActiveItems Error: No active challenges found");
			return;
		}

		// Index counts only non-null challenges, so cards fill slots 0, 1, 2 without gaps.
		int index = 0;
		foreach (ChallengeInstance challenge in Singleton<ChallengeManager>.Instance.ActiveChallenges)
		{
			if (challenge == null)
			{
				continue;
			}
			CreateNewItem(challenge, isEndScreen, index++);
		}
	}

	private ChallengePanelItem CreateNewItem(ChallengeInstance challenge, bool isEndScreen, int idx)
	{
		GameObject instance = Instantiate(templatePanelItem.gameObject);
		UGuiHelper.CopyRectTransSettings(templatePanelItem.gameObject, instance);
		ChallengePanelItem item = instance.GetComponent<ChallengePanelItem>();
		item.gameObject.SetActive(true);
        // Position must be set before Init, because a new card's entry animation reads its current
        // anchored position as the place to tween back to.
        SetChallengePosition(idx, item);
		item.Init(challenge, isEndScreen, OnChallengeCollect, OnChallengeSkipped);
		item.SetCoinExplosionTarget(inventoryCoinTarget);
		activeItems.Add(item);
		return item;
	}

	private void SetChallengePosition(int index, ChallengePanelItem challengePanelItem)
    {
        RectTransform rect = challengePanelItem.GetComponent<RectTransform>();
		// For example, index 0 with spacing 260 gives x = -260 and index 2 gives +260. The sibling
		// index is set to the slot so a skip can read it back.
		rect.anchoredPosition = new Vector2((index - 1) * panelSpacing, rect.anchoredPosition.y);
		rect.SetSiblingIndex(index);
    }

	private void OnChallengeSkipped(ChallengeInstance challenge, ChallengePanelItem sender)
	{
		// If the manager returns no replacement, the skipped card stays offscreen and remains in
		// activeItems.
		ChallengeInstance replacement = Singleton<ChallengeManager>.Instance.ReplaceChallenge(challenge);
		if (replacement != null)
		{
			// The sender's sibling index serves as the slot for the replacement, which is always
			// created in briefing mode.
			int idx = sender.transform.GetSiblingIndex();
			activeItems.Remove(sender);
			Destroy(sender.gameObject);
			CreateNewItem(replacement, false, idx);
        }
	}

	private void OnCoinDoublerButton()
	{
		// Hiding the button makes the doubler single-use until SetCoinDoubleButtonActive(true)
		// shows it again.
		coinDoublerButton.gameObject.SetActive(false);
		Audio.PlayButtonSound();
		if (OnCoinDoublerClicked != null)
		{
			OnCoinDoublerClicked();
		}
	}

	private void OnChallengeCollect(ChallengeInstance challenge, int multiplier, int coinDoubler)
	{
		// Example: reward 100, multiplier 2 and one doubler give originalReward 200 and
		// grandReward 400. Zeroing the reward marks the challenge as claimed for
		// AllRewardsClaimed.
		int originalReward = challenge.Reward * multiplier;
		int grandReward = originalReward * (coinDoubler + 1);
		challenge.Reward = 0;

		Analytics.CompletedChallenge(challenge.Descriptor.Hash, grandReward);

		if (OnChallengeCollected != null)
		{
			OnChallengeCollected(originalReward, grandReward);
		}

		nextButton.gameObject.SetActive(AllRewardsClaimed());
	}

	private bool AllRewardsClaimed()
	{ 
		// Unclaimed means finished with a reward still above zero; unfinished challenges never
		// block the next button.
		int unclaimed = Array.FindAll(Singleton<ChallengeManager>.Instance.ActiveChallenges, item => item.IsFinished && item.Reward > 0).Length;
		return unclaimed == 0;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (coinsInventoryTxt)
		{
			DOTween.Kill(coinsInventoryTxt);
		}
	}
}
