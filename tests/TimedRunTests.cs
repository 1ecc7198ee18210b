/*
 * Goes through the timed run's screens, from the challenge briefing to the results. It covers the
 * clock, pausing, the best score that is kept between starts, and skipping challenges for coins.
 * Saves are built from JSON fragments, and the HUD clock is read back as seconds so the tests can
 * compare how much time is left. Each test makes its own host, and one also restarts the game to
 * check what was saved.
 */
using System.Text.RegularExpressions;
using Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>The timed run: briefing, countdown, drive with pause, game over, debrief and results.</summary>
	public class TimedRunTests
	{
		/// <summary>
		/// The closing brace is left off so that fragments such as BeginnerChallenges can be
		/// appended before the test closes the object.
		/// </summary>
		private const string Save = "{\"hasCompletedIntroduction\":1,\"coinAmount\":1500";
		/// <summary>
		/// Begins with a comma because it is appended straight after Save's last field.
		/// </summary>
		private const string BeginnerChallenges = ",\"challengesCompleted\":5,\"challengePending_0\":\"flips_Beginner\","
			+ "\"challengePending_1\":\"spins_Beginner\",\"challengePending_2\":\"drift_Beginner\"";

		/// <summary>The seconds left on the HUD's clock.</summary>
		private static int TimeLeft(GameHost host)
		{
			Match time = Regex.Match(host.Screen(), @"timerText: (\d+):(\d+)");
			// "timerText: 1:05" gives 1 * 60 + 5 = 65 seconds.
			return int.Parse(time.Groups[1].Value) * 60 + int.Parse(time.Groups[2].Value);
		}

		[Fact]
		public void ARunGoesFromStartToTheResultsAndItsScoreIsKeptAsTheBest()
		{
			GameHost host = GameStart.WithSave(Save + "}");
			host.Execute("click startButton");
			host.Execute("wait 4");
			Assert.Contains("txtTitle: Jump 10 meters", host.Screen());
			Assert.Contains("txtTitle: Land a flip", host.Screen());
			Assert.Contains("txtTitle: Land a spin", host.Screen());
			Assert.DoesNotContain("nextButtonText", host.Screen());

			host.Execute("click playButton");
			host.Execute("wait 5");
			int before = TimeLeft(host);
			// Bearing left, past the level's jump pad
			host.Execute("hold Accelerate,Steer 1,-0.25 2");
			// Two seconds of driving should take 1 to 3 seconds off the clock, allowing for frame
			// timing.
			Assert.InRange(TimeLeft(host), before - 3, before - 1);
			Assert.True(Car.Instance.GetVehicleParent().transform.position.z > -10f);

			// The score a run's stunts give, as the debug build's key adds it
			Car.Instance.GetVehicleParent().StuntDetect.TotalScore = 4321f;
			// Waits long enough for the clock to run out, so the game-over screen offers Next.
			host.Execute("wait 90");
			Assert.Contains("nextButtonText: Next", host.Screen());
			host.Execute("click nextButton");
			host.Execute("wait 6");
			Assert.Contains("scoreInfoText: Score <color=red>4,321</color>", host.Screen());

			host.Execute("click exitButton");
			host.Execute("wait 4");
			Assert.Contains("[MenuUI]", host.Screen());

			// A fresh start with a restored save; the best score from the first run must still
			// show on its results.
			host = GameStart.Drive(GameStart.Restart());
			host.Execute("wait 95");
			host.Execute("click nextButton");
			host.Execute("wait 6");
			Assert.Contains("highscoreInfoText: <color=red>4,321</color>", host.Screen());
		}

		[Fact]
		public void PauseHoldsTheClockContinueGoesOnAndRestartBeginsANewRun()
		{
			GameHost host = GameStart.Drive(GameStart.WithSave(Save + "}"));
			int before = TimeLeft(host);

			host.Execute("press Start");
			host.Execute("wait 5");
			Assert.Contains("exitButtonLabel: Continue", host.Screen());
			host.Execute("press UICancel");
			// Five seconds spent paused may cost at most one second of clock.
			Assert.InRange(TimeLeft(host), before - 1, before);

			host.Execute("press Start");
			host.Execute("move up");
			host.Execute("move up");
			host.Execute("press UISubmit");
			Assert.Contains("loadingText: Loading", host.Screen());
		}

		[Fact]
		public void AMultiplierAddsItsIncrementToTheRunsTime()
		{
			GameHost host = GameStart.Drive(GameStart.WithSave(Save + "}"));
			int before = TimeLeft(host);

			Car.Instance.GetVehicleParent().StuntDetect.IncreaseMultiplier(5);
			host.Execute("wait 0.1");

			// IncreaseMultiplier(5) should add about 5 seconds; the range allows for one second
			// ticking away in the wait.
			Assert.InRange(TimeLeft(host), before + 4, before + 5);
		}

		[Fact]
		public void ANewPlayerIsOfferedTheTutorialChallengesWhichCannotBeSkipped()
		{
			GameHost host = GameStart.WithSave(Save + "}");
			host.Execute("click startButton");
			host.Execute("wait 4");

			Assert.Contains("difficultyInfoTxt: Stunt Arena * Tutorial", host.Screen());
			Assert.DoesNotContain("txtSkipPrice", host.Screen());
		}

		[Fact]
		public void SkippingAChallengeTakesThePriceAndOffersAnotherWhileTooFewCoinsOfferNoSkip()
		{
			GameHost host = GameStart.WithSave(Save + BeginnerChallenges + "}");
			host.Execute("click startButton");
			host.Execute("wait 4");
			Assert.Contains("txtTitle: 2 flips in one combo", host.Screen());

			// After these two clicks the shown balance is 1,450, which is 50 under the save's
			// 1,500, and a new challenge replaces the skipped one.
			host.Execute("click btnSkipCoin");
			host.Execute("click btnSkipCoin");
			host.Execute("wait 2");

			Assert.Contains("coinsInventoryTxt: 1,450", host.Screen());
			Assert.DoesNotContain("txtTitle: 2 flips in one combo", host.Screen());
			Assert.Contains("txtTitle: Jump 5 meters high", host.Screen());

			// With only 40 coins no skip price is offered.
			host = GameStart.WithSave("{\"hasCompletedIntroduction\":1,\"coinAmount\":40" + BeginnerChallenges + "}");
			host.Execute("click startButton");
			host.Execute("wait 4");
			Assert.DoesNotContain("txtSkipPrice", host.Screen());
		}
	}
}
