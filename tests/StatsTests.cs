/*
 * Plays a driven run with one jump and flip, reads its air time, height and flips from the
 * results, then restarts and checks the stats screen's bests. Values read from the first session
 * must match after the restart, which shows that they were saved. The jump count is checked on the
 * stats screen as well.
 */
using System.Text.RegularExpressions;
using Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>A run's stats as the stunts report them: on the results screen, and kept as bests.</summary>
	public class StatsTests
	{
		[Fact]
		public void AJumpWithAFlipShowsItsAirTimeHeightAndFlipOnTheResultsAndStaysTheBest()
		{
			// The save marks the introduction as done and sets three pending challenges before the
			// run starts.
			GameHost host = GameStart.Drive(GameStart.WithSave("{\"hasCompletedIntroduction\":1,\"challengesCompleted\":5,\"challengePending_0\":\"flips_Beginner\","
				+ "\"challengePending_1\":\"spins_Beginner\",\"challengePending_2\":\"drift_Beginner\"}"));
			// Speeds up, flips and steadies the car, then waits out the run to reach the results.
			foreach (string command in new[] { "hold Accelerate 1 2", "hold Flip 1 1", "hold Stabilize 1 1", "wait 95", "click nextButton", "wait 6" })
			{
				host.Execute(command);
			}
			// Air time and height are captured with two decimals so that the same text can be
			// matched among the bests.
			Match stats = Regex.Match(host.Screen(), @"Air time <color=red>(\d\d\.\d\d)</color>\nHeight <color=red>(\d\d\.\d\d)</color>\nFlips <color=red>1</color>");
			Assert.True(stats.Success);
			// Parsed with the invariant culture, since the screen uses a dot for decimals.
			Assert.True(float.Parse(stats.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) > 1f);

			// Quits and restarts, so the bests must come from the save.
			host.Execute("quit");
			host = GameStart.Restart();
			host.Execute("click statsButton");
			Assert.Contains("bestsText: Air time <color=red>" + stats.Groups[1].Value + "</color>\nHeight <color=red>" + stats.Groups[2].Value
				+ "</color>\nFlips <color=red>1</color>", host.Screen());
			Assert.Contains("Jumps <color=red>1</color>", host.Screen());
		}
	}
}
