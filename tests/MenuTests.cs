/*
 * Starts the game on different saves and platforms and checks whether the menu or the introduction
 * appears first, along with the menu's car, mode, coins and consent prompt. Car and mode choices
 * are checked again after GameStart.Restart, which reloads the same save file, so each assertion
 * of that kind depends on the choice having been written.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start, from EntryState to the main menu or the introduction, and the menu's car and mode choices.</summary>
	public class MenuTests
	{
		private const string IntroductionDone = "\"hasCompletedIntroduction\":1";

		[Fact]
		public void StartShowsTheMenuWithTheSavedCarTheModeAndTheCoins()
		{
			// selectedCar 1 is the pickup, opened by status 2, and selectedMode 1 shows as free
			// roam.
			GameHost host = GameStart.WithSave("{" + IntroductionDone + ",\"carStatus_pickup\":2,\"selectedCar\":1,\"selectedMode\":1,\"coinAmount\":1500}");

			string screen = host.Screen();

			Assert.Contains("[MenuUI]", screen);
			Assert.Contains("mainMenuMsg: Car : Pickup", screen);
			Assert.Contains("startButtonText: Start free roam", screen);
			Assert.Contains("coinsText: 1,500", screen);
		}

		[Fact]
		public void StartWithAnEmptySaveReachesTheIntroductionInsteadOfTheMenu()
		{
			GameHost host = GameStart.WithSave("{}");

			string screen = host.Screen();

			Assert.Contains("introductionText: Welcome! You are falling.", screen);
			Assert.DoesNotContain("[MenuUI]", screen);
		}

		[Fact]
		public void OnlyTheFirstStartMarksANewPlayerAndKeepsItsVersionAsTheFirst()
		{
			GameStart.WithSave("{}");
			Assert.True(PlayerData.NewPlayer);
			Assert.Equal("1.9", PlayerData.FirstVersion);

			// The second start reads the save the first one wrote, so the player is no longer new
			// but keeps the version recorded at the first start.
			GameStart.Restart();

			Assert.False(PlayerData.NewPlayer);
			Assert.Equal("1.9", PlayerData.FirstVersion);
		}

		[Fact]
		public void TheCarSelectorSkipsLockedCarsWrapsRoundAndIsKeptForTheNextStart()
		{
			// Besides Compact only Muscle is open, so the selector skips the locked Pickup and
			// wraps from Muscle back to Compact.
			GameHost host = GameStart.WithSave("{" + IntroductionDone + ",\"carStatus_muscle\":2}");

			host.Execute("click categorySelectionRightButton");
			host.Execute("wait 1");
			Assert.Contains("Car : Muscle", host.Screen());

			host.Execute("click categorySelectionRightButton");
			host.Execute("wait 1");
			Assert.Contains("Car : Compact", host.Screen());

			host.Execute("click categorySelectionLeftButton");
			host.Execute("wait 1");
			Assert.Contains("Car : Muscle", GameStart.Restart().Screen());
		}

		[Fact]
		public void PadNavigationChangesTheModeOnTheStartButtonAndTheCarOnTheSelector()
		{
			GameHost host = GameStart.WithSave("{" + IntroductionDone + ",\"carStatus_pickup\":2}");

			// Down reaches the start button, where each left changes the mode; up and then right
			// change the car instead.
			host.Execute("move down");
			host.Execute("move left");
			host.Execute("move left");
			host.Execute("wait 1");
			Assert.Contains("startButtonText: Start party", host.Screen());

			host.Execute("move up");
			host.Execute("move right");
			host.Execute("wait 1");
			Assert.Contains("Car : Pickup", host.Screen());
		}

		[Fact]
		public void TheModeButtonsCycleTheModesAndTheChoiceSurvivesARestart()
		{
			GameHost host = GameStart.WithSave("{" + IntroductionDone + "}");

			// Two lefts from the default mode give party, and three rights from there give free
			// roam.
			host.Execute("click modeLeftButton");
			host.Execute("click modeLeftButton");
			Assert.Contains("startButtonText: Start party", host.Screen());
			Assert.Contains("modeInfoPopupText: Play local party modes", host.Screen());

			host.Execute("click modeRightButton");
			host.Execute("click modeRightButton");
			host.Execute("click modeRightButton");

			Assert.Contains("startButtonText: Start free roam", GameStart.Restart().Screen());
		}

		[Fact]
		public void OnAndroidThePadsSubmitConfirmsTheAdConsentPrompt()
		{
			// On Android a consent prompt comes first; the pad's submit confirms it and records
			// consent.
			GameHost host = GameStart.WithSave("{" + IntroductionDone + "}", RuntimePlatform.Android);
			Assert.Contains("[ConfirmWidgetUI]", host.Screen());

			host.Execute("press UISubmit");

			Assert.DoesNotContain("[ConfirmWidgetUI]", host.Screen());
			Assert.True(PlayerData.GDPRConsent);
		}

		[Fact]
		public void CancelOnTheMenuQuitsTheGame()
		{
			GameHost host = GameStart.WithSave("{" + IntroductionDone + "}");

			// UICancel on the main menu sets the host's Quit.
			host.Execute("press UICancel");

			Assert.True(host.Quit);
		}
	}
}
