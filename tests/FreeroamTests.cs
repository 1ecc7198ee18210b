/*
 * Free roam from saves with selectedMode 1: the clocks counter, the recorded fastest time to
 * collect every clock, and the number of combo listeners on the car across a pause.
 */
using Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>Free roam: the level's clocks, the time to collect them all and its record.</summary>
	public class FreeroamTests
	{
		/// <summary>
		/// Waits 4 s after Play, one second less than GameStart.Drive does.
		/// </summary>
		private static GameHost Drive(GameHost host)
		{
			host.Execute("click startButton");
			host.Execute("wait 4");
			host.Execute("click playButton");
			host.Execute("wait 4");
			return host;
		}

		[Fact]
		public void CollectingEveryClockRecordsTheTimeWhenFasterAndTheClocksComeBackNextRun()
		{
			GameHost host = GameStart.WithSave("{\"hasCompletedIntroduction\":1,\"selectedMode\":1}");
			host.Execute("click startButton");
			host.Execute("wait 4");
			// There is no record yet, so the briefing shows no time line.
			Assert.DoesNotContain("timeText", host.Screen());
			host.Execute("click playButton");
			host.Execute("wait 4");
			Assert.Contains("clocksText: 0/3", host.Screen());

			// Bearing left from the spawn, through the clocks
			host.Execute("hold Accelerate,Steer 1,-0.25 5.5");
			Assert.Contains("clocksText: 3/3", host.Screen());
			float time = PlayerData.CollectAllClocksTime;
			// The recorded time has to fall in a window of 4 to 7 s around the 5.5 s hold.
			Assert.InRange(time, 4f, 7f);

			host.Execute("press Start");
			host.Execute("click Exit to menu");
			host.Execute("wait 5");
			Drive(host);
			Assert.Contains("clocksText: 0/3", host.Screen());
			// A slower round keeps the record
			host.Execute("wait 1");
			// The extra second before driving makes this round slower, so the first time stays the
			// record.
			host.Execute("hold Accelerate,Steer 1,-0.25 5.5");
			Assert.Contains("clocksText: 3/3", host.Screen());
			Assert.Equal(time, PlayerData.CollectAllClocksTime);

			host = GameStart.Restart();
			host.Execute("click startButton");
			host.Execute("wait 4");
			Assert.Contains("timeText: Fastest time to collect all clocks: " + TimeHelper.FormatDetailed(time), host.Screen());
		}

		[Fact]
		public void PausingAndGoingOnKeepsOneListenerToTheCarsCombos()
		{
			GameHost host = Drive(GameStart.WithSave("{\"hasCompletedIntroduction\":1,\"selectedMode\":1}"));
			StuntDetect stunts = Car.Instance.GetVehicleParent().StuntDetect;
			// The listener counts of both events are summed and compared again after pausing and
			// going on, so a second subscription would show up.
			int listeners = stunts.OnComboEnded.GetInvocationList().Length + stunts.OnMultiplierIncreased.GetInvocationList().Length;

			host.Execute("press Start");
			host.Execute("click exitButton");
			Assert.Contains("clocksText: 0/3", host.Screen());
			Assert.Equal(listeners, stunts.OnComboEnded.GetInvocationList().Length + stunts.OnMultiplierIncreased.GetInvocationList().Length);
		}
	}
}
