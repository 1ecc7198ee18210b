/*
 * Drives the settings screen and the screens it opens on chosen platforms, mostly by clicks and
 * sometimes by pad moves. Start either begins on a new save or restarts on the last save, and
 * tests compare the two to check that a setting is kept. Enter types a cheat code on the digit
 * buttons and submits it. Menu messages, badges, the saving notice and quitting are checked
 * through what the screen lists.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The settings screen's rows, the screens it leads to (credits, cheats, control scheme), menu messages and badges, the saving notice.</summary>
	public class SettingsTests
	{
		/// <summary>
		/// The object is left open so tests can append fields; most close it with a lone brace.
		/// </summary>
		private const string Save = "{\"hasCompletedIntroduction\":1,\"askedForGDPRConsent\":1,\"hasSeenCheatHighscorePopup\":1,\"coinAmount\":1500";
		private const RuntimePlatform Windows = RuntimePlatform.WindowsPlayer;

		/// <summary>Starts on the platform (on a new save when one is given, else on the last run's), then runs the commands.</summary>
		private static GameHost Start(RuntimePlatform platform, string save, params string[] commands)
		{
			// A null save restarts from what the last run left, which is how the tests check that
			// a value was kept.
			GameHost host = save != null ? GameStart.WithSave(save, platform) : GameStart.Restart(platform);
			foreach (string command in commands)
			{
				host.Execute(command);
			}
			return host;
		}

		/// <summary>
		/// Clicks one digit button per character, then the enter button.
		/// </summary>
		private static void Enter(GameHost host, string code)
		{
			foreach (char digit in code)
			{
				host.Execute("click digit" + digit);
			}
			host.Execute("click enterButton");
		}

		[Fact]
		public void ThePadAloneHoldsAndStepsTheVolumeOpensTheCheatsTypesAndGoesBackAndTheVolumeIsKept()
		{
			// Reaches and works the settings rows with pad moves and presses only; the final press
			// types into the cheat code field.
			GameHost host = Start(Windows, Save + "}", "move up", "move up", "move up", "press UISubmit", "wait 1",
				"move down", "press UISubmit", "move left", "move down", "move left", "press UICancel",
				"move right", "move up", "press UISubmit", "wait 1", "press UISubmit");
			Assert.Contains("codeText: 1", host.Screen());

			host.Execute("press UICancel");

			// After leaving, the sound effects row shows 80% and music is still at 100%.
			Assert.Contains("label: Sound effects\n  value: 80%\n  label: Music\n  value: 100%", host.Screen());
			Assert.Contains("value: 80%", Start(Windows, null, "click settingsButton").Screen());
		}

		[Fact]
		public void GraphicsAndEffectsStepOnAndTheEngineKeepsTheQualityForTheNextStart()
		{
			// Graphics is clicked twice and Effects once; after a restart the rows read Medium and
			// High, and the engine's quality level is 1.
			Start(Windows, Save + "}", "click settingsButton", "click Graphics", "click Graphics", "click Effects");

			string screen = Start(Windows, null, "click settingsButton").Screen();

			Assert.Contains("label: Graphics\n  value: Medium\n  label: Effects\n  value: High", screen);
			Assert.Equal(1, QualitySettings.GetQualityLevel());
		}

		[Fact]
		public void TheLanguageStepsOnChangesTheSettingsAndMenuTextsAndIsKept()
		{
			// One click on the language row switches to German, which changes the row labels and
			// values at once.
			GameHost host = Start(Windows, Save + "}", "click settingsButton", "click Language");
			Assert.Contains("label: Grafik\n  value: Hoch", host.Screen());
			Assert.Contains("label: Sprache\n  value: Deutsch", host.Screen());

			host.Execute("click exitButton");
			// The menu's own text follows the language after the settings close.
			Assert.Contains("startButtonText: Herausforderung starten", host.Screen());

			string kept = Start(Windows, null, "click settingsButton").Screen();
			Assert.Contains("label: Sprache\n  value: Deutsch", kept);
			Assert.Contains("exitButtonLabel: Zurück", kept);
		}

		[Theory]
		[InlineData(RuntimePlatform.Switch, "Vibration", "Off")]
		[InlineData(RuntimePlatform.Android, "Controls", "Tilt")]
		[InlineData(RuntimePlatform.Android, "Show controls", "Off")]
		[InlineData(RuntimePlatform.tvOS, "Tilt sensitivity", "2")]
		[InlineData(RuntimePlatform.IPhonePlayer, "Replay recording", "On")]
		public void APlatformsRowChangesItsValueAndKeepsIt(RuntimePlatform platform, string row, string value)
		{
			// Each case clicks its row once and expects the shown value in this session and after
			// a restart.
			string shown = "label: " + row + "\n  value: " + value + "\n";

			Assert.Contains(shown, Start(platform, Save + "}", "click settingsButton", "click " + row).Screen());
			Assert.Contains(shown, Start(platform, null, "click settingsButton").Screen());
		}

		[Fact]
		public void TheCloudRowKeepsTheFailedSignIn()
		{
			Start(RuntimePlatform.Android, Save + "}", "click settingsButton", "click Cloud save");

			// On this host the cloud sign-in fails, and the row stores that failure in the save.
			Assert.True(PlayerData.CloudServicesAuthFailed);
		}

		[Fact]
		public void TheControlSchemeScreenLightsThePageMovedToAndKeepsItWhenLeft()
		{
			// On tvOS the control-scheme screen opens on the vertical page.
			GameHost host = Start(RuntimePlatform.tvOS, Save + "}", "click settingsButton", "click Controls", "wait 1");
			Assert.Contains("shown: vertical", host.Screen());

			host.Execute("move right");
			Assert.Contains("shown: horizontal", host.Screen());
			// Leaving the screen stores the horizontal page as the remote setting and returns to
			// the settings screen.
			host.Execute("press UICancel");

			Assert.True(PlayerData.HorizontalRemote);
			Assert.Contains("[MenuSettingsUI]", host.Screen());
			Assert.Contains("shown: horizontal", Start(RuntimePlatform.tvOS, null, "click settingsButton", "click Controls").Screen());
		}

		[Fact]
		public void TheCreditsShowTheirTextAndGoBack()
		{
			GameHost host = Start(Windows, Save + "}", "click settingsButton", "click Credits", "wait 1");
			Assert.Contains("creditsText: A car-stunt game", host.Screen());

			host.Execute("press UICancel");

			Assert.DoesNotContain("[CreditsUI]", host.Screen());
			Assert.Contains("[MenuSettingsUI]", host.Screen());
		}

		[Fact]
		public void CheatCodesApplyTheirEffectsToggleOnceFailWhenUnknownAndReset()
		{
			// The popup flag is dropped from the save, so the first code shows the warning that
			// the confirm button closes.
			GameHost host = Start(Windows, Save.Replace("\"hasSeenCheatHighscorePopup\":1,", "") + "}", "click settingsButton", "click cheatButton");
			Enter(host, "120701");
			Assert.Contains("While cheats are on", host.Screen());
			host.Execute("click confirmButton");
			Enter(host, "060603");
			// Entering the same code twice leaves it on and shows it as already active.
			Enter(host, "1966");
			Enter(host, "1966");
			Assert.Contains("cheatNameText: Bouncy - already active", host.Screen());
			Enter(host, "9999");
			Assert.Contains("cheatNameText: Unknown code", host.Screen());

			// This code clears all cheats and AnyCheatActive turns false.
			Enter(host, "0000");
			Assert.Contains("cheatNameText: Cheats cleared", host.Screen());
			Assert.False(Cheat.AnyCheatActive());

			foreach (string command in new[] { "click backButton", "click exitButton", "wait 1", "click categorySelectionRightButton", "wait 1" })
			{
				host.Execute(command);
			}
			// What the codes did to coins stays after the clear: the 1500 coins now read 2,500,
			// and the car listing shows the Pickup.
			Assert.Contains("coinsText: 2,500", host.Screen());
			Assert.Contains("Car : Pickup", host.Screen());
		}

		[Fact]
		public void WithoutThePurchaseAFreeToPlayBuildRefusesCodesAndOffersTheStore()
		{
			// On this Android build without the cheat purchase, any code is refused.
			GameHost host = Start(RuntimePlatform.Android, Save + "}", "click settingsButton", "click cheatButton");
			Enter(host, "120701");
			Assert.Contains("cheatNameText: Cheats are locked", host.Screen());

			host.Execute("click confirmButton");

			Assert.Contains("[StoreUI]", host.Screen());
			// Going to the store takes no coins.
			Assert.Equal(1500, Coins.Amount);
		}

		[Fact]
		public void AMenuMessageComesAfterTheSessionsOpensAndClosesByPadAndNotAgainAndTheNextFollows()
		{
			// Two sessions since the last message show none; three show the welcome message.
			Assert.DoesNotContain("titleText", Start(Windows, Save + ",\"sessionsSinceLastMessage\":2}").Screen());
			GameHost host = Start(Windows, Save + ",\"sessionsSinceLastMessage\":3}");
			Assert.Contains("titleText: Welcome", host.Screen());

			// The option button moves the selection to the close button, and submit closes the
			// message.
			host.Execute("press UIOption");
			host.Execute("wait 1");
			Assert.Contains("[Selected] closeButton", host.Screen());
			host.Execute("press UISubmit");
			host.Execute("wait 1");

			Assert.DoesNotContain("titleText", host.Screen());
			// After closing, a restart shows no message, and a save that has seen the welcome
			// message shows the next one.
			Assert.DoesNotContain("titleText", Start(Windows, null).Screen());
			Assert.Contains("titleText: Settings", Start(Windows, Save + ",\"sessionsSinceLastMessage\":3,\"seenMessage_welcome\":1}").Screen());
		}

		[Fact]
		public void TheCheatsBadgeShowsForBoughtCheatsUntilTheCheatsAreSeen()
		{
			// The menu's badge shows for bought cheats, and the settings screen shows its own
			// badge on the cheat button.
			GameHost host = Start(RuntimePlatform.Android, Save + ",\"boughtCheats\":1}", "wait 2");
			Assert.Contains("shown: newCheatsIcon", host.Screen());
			host.Execute("click settingsButton");
			Assert.Contains("shown: cheatNewIcon", host.Screen());

			host.Execute("click cheatButton");
			// Opening the cheats and leaving clears the menu badge.
			Enter(host, "0000");
			foreach (string command in new[] { "click backButton", "click exitButton", "wait 2" })
			{
				host.Execute(command);
			}

			Assert.DoesNotContain("newCheatsIcon", host.Screen());
		}

		[Fact]
		public void TheSavingNoticeFlashesWhenTheSaveIsWrittenOnSwitch()
		{
			// Changing a setting on Switch writes the save, and the notice is on screen 0.3
			// seconds later.
			GameHost host = Start(RuntimePlatform.Switch, Save + "}", "click settingsButton", "click Vibration", "wait 0.3");
			Assert.Contains("savingText: Saving...", host.Screen());

			// Two more seconds later the notice is gone.
			host.Execute("wait 2");

			Assert.DoesNotContain("savingText", host.Screen());
		}

		[Fact]
		public void TheQuitButtonOnAndroidEndsTheGame()
		{
			// The quit button sets the host's Quit flag.
			Assert.True(Start(RuntimePlatform.Android, Save + "}", "click settingsButton", "click quitButton").Quit);
		}
	}
}
