/*
 * Exercises the menu's spinner, level select and stats screens and the results screen's spinner
 * through host commands. Spin checks one spin's bookkeeping: the price, any coins won and whether
 * exactly one spinner car or item was unlocked. Run takes a driven run through its timer to the
 * results, calling a given action first to fake what happened in the run. Each test starts from a
 * save whose coin amount it appends.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The menu's spinner, level select and stats screens, and the results screen's spinner.</summary>
	public class ScreensTests
	{
		/// <summary>
		/// The coin field is left open so that each test appends its amount and the closing brace.
		/// </summary>
		private const string Save = "{\"hasCompletedIntroduction\":1,\"coinAmount\":";

		/// <summary>
		/// Counts the cars the spinner can still give, to tell whether a spin unlocked one.
		/// </summary>
		private static int LockedSpinnerCars()
		{
			return Car.Instance.GetAllCarModels().Count(model => model.AvailableInSpinner && model.CarStatus == CarStatus.Locked);
		}

		/// <summary>Spins from the menu and goes back; the spin takes the price and gives just the prize it shows.</summary>
		private static string Spin(GameHost host)
		{
			// Counts are taken before the click, so the differences after it show what the spin
			// gave.
			int coins = Coins.Amount, cars = LockedSpinnerCars(), items = Car.Instance.CarCustomizationsLibrary.TotalLockedSpinnerItems();
			host.Execute("click spinnerButton");
			string screen = host.Screen();
			string prize = Regex.Match(screen, "prizeText: (.*)").Groups[1].Value;
			Match wonCoins = Regex.Match(prize, @"You won ([\d,]+) coins");

			// Worked example: 1500 coins, a "You won 1,000 coins" prize gives 1500 - 1000 + 1000 =
			// 1500; other prizes leave 500.
			Assert.Equal(coins - 1000 + (wonCoins.Success ? int.Parse(wonCoins.Groups[1].Value, NumberStyles.AllowThousands) : 0), Coins.Amount);
			// A car prize's text ends with that sentence and unlocks exactly one locked spinner
			// car; any other prize unlocks none.
			Assert.Equal(prize.EndsWith("Unlock it in the car selection.") ? 1 : 0, cars - LockedSpinnerCars());
			Assert.Equal(prize.EndsWith("It is on your car.") ? 1 : 0, items - Car.Instance.CarCustomizationsLibrary.TotalLockedSpinnerItems());
			host.Execute("click backButton");
			return screen;
		}

		[Fact]
		public void TheSpinnerTakesThePriceAndGivesThePrizeWhileTooFewCoinsCannotSpin()
		{
			GameHost host = GameStart.WithSave(Save + "1500}");
			// The slot line lists one car, five items and four coin slots, ten in all.
			Assert.Matches(@"slotsText: (Car|<color=red>Car</color>)( \| .*Item.*){5}( \| .*Coins.*){4}\r?\n", Spin(host));
			Assert.Contains("[MenuUI]", host.Screen());

			// 999 coins is one below the price, so the click opens no spinner and takes nothing.
			host = GameStart.WithSave(Save + "999}");
			host.Execute("click spinnerButton");
			Assert.DoesNotContain("[SpinnerUI]", host.Screen());
			Assert.Equal(999, Coins.Amount);
		}

		[Fact]
		public void SpinningUntilEverythingIsWonLeavesTheCarsUnlockableAndHidesTheSpinner()
		{
			GameHost host = GameStart.WithSave(Save + "100000}");
			// The cap of 60 spins keeps the loop finite if the spinner never runs out.
			for (int spin = 0; spin < 60 && !Car.Instance.AllItemsInSpinnerOwned(); spin++)
			{
				Spin(host);
			}

			Assert.True(Car.Instance.AllItemsInSpinnerOwned());
			// The spinner's car ends as unlockable, not unlocked, and car 3 stays locked.
			Assert.Equal(CarStatus.Unlockable, Car.Instance.GetAllCarModels()[2].CarStatus);
			Assert.Equal(CarStatus.Locked, Car.Instance.GetAllCarModels()[3].CarStatus);
			// The host answers with this message when the button is gone from the screen.
			Assert.Equal("Nothing to click: spinnerButton", host.Execute("click spinnerButton"));
			Assert.DoesNotContain("spinPriceText", host.Screen());
		}

		[Fact]
		public void TheResultsSpinnerGoesBackToTheSameResults()
		{
			// The faked run's score is 4321, shown with a separator on the results and kept as
			// left-over points.
			GameHost host = Run(GameStart.WithSave(Save + "1500}"), () => Car.Instance.GetVehicleParent().StuntDetect.TotalScore = 4321f);

			host.Execute("click coinSpinnerButton");
			Assert.Contains("[SpinnerUI]", host.Screen());
			host.Execute("click backButton");
			host.Execute("wait 4");

			Assert.DoesNotContain("[SpinnerUI]", host.Screen());
			Assert.Contains("scoreInfoText: Score <color=red>4,321</color>", host.Screen());
			Assert.Equal(4321f, PlayerData.LeftOverPoints);
		}

		[Fact]
		public void ALevelIsBoughtWithEnoughCoinsAndChosenForTheNextRunWhichClearsTheBadge()
		{
			// 2500 coins buy City but not the 2,000-coin Bowl, leaving 500 as the assert checks.
			GameHost host = GameStart.WithSave(Save + "2500}");
			GameObject badge = SceneWiring.Get<GameObject>(Object.FindObjectOfType<MenuUI>(), "newLevelIcon");
			// The new-level badge shows only after the menu's wait.
			host.Execute("wait 1");
			Assert.True(badge.activeSelf);

			host.Execute("click levelSelectButton");
			host.Execute("click levelButtonCity");
			host.Execute("click levelButtonSkatePark");
			Assert.Contains("label: City: open", host.Screen());
			Assert.Contains("label: Bowl: 2,000 coins", host.Screen());
			Assert.Contains("messageText: Not enough coins.", host.Screen());
			Assert.Equal(500, Coins.Amount);

			host.Execute("click levelButtonCity");
			// Choosing the bought City closes level select, and after the wait the badge is off.
			host.Execute("wait 5");
			Assert.False(badge.activeSelf);
			host.Execute("click startButton");
			host.Execute("wait 4");
			Assert.Contains("difficultyInfoTxt: City", host.Screen());
		}

		[Fact]
		public void TheStatsShowARunsJumpsWrecksAndBestAirTimeAlsoAfterARestart()
		{
			GameHost host = Run(GameStart.WithSave(Save + "0}"), () =>
			{
				// The second argument is the jump's duration, so the best air time is 3.25 from
				// the first jump, while both jumps count toward the total of 2.
				Score.Instance.ReportJumpHeightAndDuration(6f, 3.25f);
				Score.Instance.ReportJumpHeightAndDuration(2f, 1f);
				// One wreck is reported for player 0.
				StuntManager.NotifyRekt(0);
			});
			host.Execute("click exitButton");
			host.Execute("wait 4");

			// The same stats must show in this session and after a restart from the saved data.
			foreach (GameHost game in new[] { host, GameStart.Restart() })
			{
				game.Execute("click statsButton");
				Assert.Contains("Air time <color=red>03.25</color>", game.Screen());
				Assert.Contains("Jumps <color=red>2</color>\nWrecks <color=red>1</color>", game.Screen());
				Assert.Contains("Cars unlocked <color=red>01/10</color>", game.Screen());
			}
		}

		/// <summary>A timed run to the results, with what the drive does.</summary>
		private static GameHost Run(GameHost host, System.Action drive)
		{
			GameStart.Drive(host);
			drive();
			host.Execute("wait 95");
			host.Execute("click nextButton");
			host.Execute("wait 6");
			return host;
		}
	}
}
