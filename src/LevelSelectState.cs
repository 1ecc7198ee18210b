using UnityEngine;

/// <summary>
/// The level select: the single-player levels, each selected, open or with its price. Choosing an open level makes it
/// the selected level and loads it for the menu, so the next single-player run is played there; a locked one is
/// bought for Coins.LevelPrice when there are enough coins. Opening the screen marks the open levels as seen.
/// </summary>
public class LevelSelectState : State
{
	[SerializeField]
	private LevelSelectUI levelSelectUI;

	[SerializeField]
	private LevelDataLibrary levelDataLibrary;

	protected override void OnActivate()
	{
		levelSelectUI.OnBackTapped += OnBackTapped;
		levelSelectUI.OnLevelTapped += OnLevelTapped;
		levelSelectUI.SetActive(true);
		UpdateLevels();
	}

	protected override void OnDeactivate()
	{
		levelSelectUI.OnBackTapped -= OnBackTapped;
		levelSelectUI.OnLevelTapped -= OnLevelTapped;
		levelSelectUI.SetActive(false);
	}

	protected override void OnActiveUpdate()
	{
	}

	private void UpdateLevels()
	{
		LocalizationModel texts = Localization.Instance.LocalizationModel;
		foreach (LevelDataLibrary.LevelData level in levelDataLibrary.Levels)
		{
			if (!level.singlePlayer)
			{
				continue;
			}
			if (!PlayerData.LevelUnlocked(level.id))
			{
				levelSelectUI.SetLevel(level.id, texts.GetFormattedText("levelselect-price", NumberFormat.ScoreToString(Coins.LevelPrice(level.id))));
				continue;
			}
			PlayerData.SetLevelSeen(level.id);
			levelSelectUI.SetLevel(level.id, texts.GetText(level.id == levelDataLibrary.GetSinglePlayerLevelToLoad() ? "levelselect-selected" : "levelselect-unlocked"));
		}
	}

	private void OnLevelTapped(LevelName level)
	{
		if (PlayerData.LevelUnlocked(level))
		{
			PlayerData.SelectedLevel = level;
			stateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(new LoadLevelState.Data
			{
				LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad(),
				ContinueAction = LoadLevelState.ContinueAction.GotoMenu
			});
			return;
		}
		int price = Coins.LevelPrice(level);
		if (!Coins.HasEnough(price))
		{
			levelSelectUI.ShowMessage(Localization.Instance.LocalizationModel.GetText("levelselect-not-enough-coins"));
			return;
		}
		Coins.Remove(price);
		PlayerData.UnlockLevel(level);
		UpdateLevels();
		levelSelectUI.ShowMessage(Localization.Instance.LocalizationModel.GetText("levelselect-bought"));
	}

	private void OnBackTapped()
	{
		stateMachine.GotoState<MenuState, MenuState.Data>(new MenuState.Data
		{
			MenuCarSpawnPosition = MenuCar.SpawnPosition.Standing
		});
	}
}
