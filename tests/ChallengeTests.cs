/*
 * Plays timed runs from saves that have challenges pending, then checks the challenge texts,
 * coins, streak text and unlocks through the screen, StuntDetect and Car. Drive and Run feed the
 * host commands separated by '|', and a hold takes its actions, their values and a duration in
 * seconds. Every place along a lane is reached by these timings, so a change to car speed or
 * steering changes where each test ends up.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Rekt.Challenges;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Challenges in timed runs and the level objects a run meets: most stand along the east lane, which the car
	/// takes by turning right out of the spawn.
	/// </summary>
	public class ChallengeTests
	{
		/// <summary>
		/// Left unclosed so that each test appends its own keys and the closing brace.
		/// </summary>
		private const string Save = "{\"hasCompletedIntroduction\":1,\"coinAmount\":1500";
		/// <summary>
		/// Thirty completed challenges plus three named pending ones; the assertions read the race
		/// from challengeText0 and the letters from challengeText1.
		/// </summary>
		private const string Objects = ",\"challengesCompleted\":30,\"challengePending_0\":\"race_Medium\",\"challengePending_1\":\"letters_Easy\",\"challengePending_2\":\"cones_Easy\"}";
		private const string EastLane = "hold Accelerate,Steer 1,1 1.1";
		/// <summary>
		/// Pauses and moves up twice to the entry that starts the run again, then plays the
		/// briefing once more to get a fresh run.
		/// </summary>
		private const string Restart = "press Start|move up|move up|press UISubmit|wait 4|click playButton|wait 5";

		private static GameHost Drive(string save, string commands = "")
		{
			GameHost host = GameStart.Drive(GameStart.WithSave(save));
			Run(host, commands);
			return host;
		}

		private static void Run(GameHost host, string commands)
		{
			// Empty entries are dropped, so an empty command string does nothing.
			foreach (string command in commands.Split('|', StringSplitOptions.RemoveEmptyEntries))
			{
				host.Execute(command);
			}
		}

		[Fact]
		public void AFinishedStuntChallengeIsCollectedAtTheDebriefAndReplacedAtTheNextBriefingAsTheCapRises()
		{
			// With two challenges completed, the first slot holds the jump, and two seconds of
			// acceleration from the spawn complete it.
			GameHost host = Drive(Save + ",\"challengesCompleted\":2}", "hold Accelerate 1 2|wait 3");
			Assert.Contains("challengeText0: <color=#3CFF3CFF>Jump 10 meters</color>", host.Screen());

			// Collecting pays the challenge reward: 1500 + 50 = 1,550.
			Run(host, "wait 90|click btnCollect|wait 3");
			Assert.Contains("coinsInventoryTxt: 1,550", host.Screen());

			// At the next briefing the completed count goes from 2 to 3, and the flip challenge
			// takes the finished jump's place.
			Run(host, "click nextButton|wait 6|click retryButton|wait 4");
			string briefing = host.Screen();
			Assert.Contains("difficultyInfoTxt: Stunt Arena * Beginner", briefing);
			Assert.Contains("completedInfoTxt: 3", briefing);
			Assert.DoesNotContain("Jump 10 meters", briefing);
			Assert.Contains("txtTitle: Land a flip", briefing);
		}

		[Fact]
		public void AStuntChallengeOfTwoActionsIsFinishedOnlyWhenBothAreDone()
		{
			GameHost host = GameStart.WithSave(Save + ",\"challengesCompleted\":2}");
			ChallengeDesciptor jump = SceneWiring.Get<ChallengeDesciptor[]>(ChallengeManager.Instance, "challengeDesciptors").First(d => d.Identifier == "drive_tutorial");
			// The change is made before Drive so that the run uses the version with two actions.
			jump.Actions = new[] { jump.Actions[0], new ChallengeSubAction { Type = ChallengeActionType.DoFlipAny, TargetMin = 1, TargetMax = 1 } };
			GameStart.Drive(host);

			// The jump alone is not enough, so the text stays uncolored.
			Run(host, "hold Accelerate 1 2|wait 3");
			Assert.Contains("challengeText0: Jump 10 meters", host.Screen());

			// After a reset, a jump with a flip and a stabilize completes both actions, and the
			// text takes the done color.
			Run(host, "hold Reset 1 2.2|hold Accelerate 1 2|hold Flip 1 1|hold Stabilize 1 1|wait 1");
			Assert.Contains("challengeText0: <color=#3CFF3CFF>Jump 10 meters</color>", host.Screen());
		}

		[Fact]
		public void CountsStopAtTheTargetAndACrashOrABankedComboResetsTheChallengesThatSaySo()
		{
			// The tutorial flip, the two-flip combo and the spins fill the three slots.
			GameHost host = Drive(Save + ",\"challengesCompleted\":5,\"challengePending_0\":\"flip_tutorial_Tutorial\",\"challengePending_1\":\"flips_Beginner\",\"challengePending_2\":\"spins_Beginner\"}",
				"hold Accelerate 1 2|hold Flip 1 2");
			string twoFlips = host.Screen();
			Assert.Contains("Frontflip x2", twoFlips);
			Assert.Contains("Land a flip  1/1", twoFlips);
			Assert.Contains("2 flips in one combo  2/2", twoFlips);

			// Once the combo ends during the 2.5 s wait, both counts read 0 again.
			Run(host, "wait 2.5");
			Assert.Contains("Land a flip  0/1", host.Screen());
			Assert.Contains("2 flips in one combo  0/2", host.Screen());

			// On the second try one flip completes Land a flip, which then stays done. The combo
			// count reads 1/2 and falls back to 0 five seconds later.
			Run(host, "hold Reset 1 2.2|hold Accelerate 1 2|hold Flip 1 1|hold Stabilize 1 1|wait 1");
			Assert.Contains("<color=#3CFF3CFF>Land a flip</color>", host.Screen());
			Assert.Contains("2 flips in one combo  1/2", host.Screen());
			Run(host, "wait 5");
			Assert.Contains("2 flips in one combo  0/2", host.Screen());
		}

		[Fact]
		public void TheRaceFailsWhenItsTimeRunsOutAndIsDoneWhenItsCheckpointsArePassedInTime()
		{
			// Braking after the first checkpoint leaves the race at 1/3 until its time runs out.
			GameHost host = Drive(Save + Objects, EastLane + "|hold Accelerate 1 2.5|hold Brake 1 1.5");
			Assert.Contains("challengeText0: Checkpoint 1/3", host.Screen());
			Run(host, "wait 11");
			Assert.Contains("challengeText0: Checkpoint race failed", host.Screen());

			// On a fresh run, steady acceleration reaches every checkpoint in time.
			Run(host, Restart + "|" + EastLane + "|hold Accelerate 1 4.5|wait 0.5");
			Assert.Contains("challengeText0: <color=#3CFF3CFF>Checkpoint race done in", host.Screen());
		}

		[Fact]
		public void DrivingThroughTheLettersCollectsThem()
		{
			// 3.5 s of acceleration reaches the first letter, and two seconds more reach the rest.
			GameHost host = Drive(Save + Objects, EastLane + "|hold Accelerate 1 3.5");
			Assert.Contains("Collect 3 letters  1/3", host.Screen());
			Run(host, "hold Accelerate 1 2");
			Assert.Contains("challengeText1: <color=#3CFF3CFF>Collect 3 letters</color>", host.Screen());
		}

		[Fact]
		public void ADriftThroughTheConeGateCountsUnlessAConeWasHitInThatRun()
		{
			// Accelerates, then holds full left steer with the handbrake for 0.6 s to drift
			// through the gate.
			const string drift = "|hold Accelerate 1 1.5|hold Accelerate,Steer,Handbrake 1,-1,1 0.6|wait 0.5";
			// The first pass turns for 0.96 s instead of 1.1, so it reaches the gate on a
			// different line. The reset keeps the same run, and the proper pass that follows still
			// does not count.
			GameHost host = Drive(Save + Objects, "hold Accelerate,Steer 1,1 0.96" + drift + "|hold Reset 1 2.2|" + EastLane + drift);
			Assert.Contains(" Drift", host.Screen());
			Assert.DoesNotContain("Through the cone gate", host.Screen());
			Assert.Contains("Drift through 1 cone gate  0/1", host.Screen());

			// The same drift counts only once Restart has begun a new run.
			Run(host, Restart + "|" + EastLane + drift);
			Assert.Contains("Through the cone gate Drift!", host.Screen());
			Assert.Contains("<color=#3CFF3CFF>Drift through 1 cone gate</color>", host.Screen());
		}

		[Fact]
		public void PassingBothCheckpointsOfTheObstacleScoresIt()
		{
			GameHost host = Drive(Save + "}", EastLane + "|hold Accelerate 1 5.2|wait 0.4");
			Assert.Contains("Through the checkpoints", host.Screen());
			StuntDetect stunts = Car.Instance.GetVehicleParent().StuntDetect;
			// StreakString is built on request, so it is rebuilt before it is read.
			stunts.BuildStreakString();
			Assert.Contains("Through the checkpoints! ", stunts.StreakString);
		}

		[Fact]
		public void TheLanesEndRespawnsTheCarAndItsAchievementTriggerUnlocksOnce()
		{
			var log = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured so the achievement line can be counted; the finally block
			// restores it so that later tests write as before.
			Console.SetOut(log);
			try
			{
				GameHost host = Drive(Save + "}", EastLane + "|hold Accelerate 1 5.2|wait 1.5");
				// Driving off the end of the lane puts the car back at the spawn position.
				Assert.Contains("[Car 0] position: 0.0 0.5 -20.0", host.Screen());
				Run(host, EastLane + "|hold Accelerate 1 5.2|wait 1.5");
				Assert.Contains("[Car 0] position: 0.0 0.5 -20.0", host.Screen());
			}
			finally
			{
				Console.SetOut(console);
			}
			// The lane is driven twice, but the unlock line appears only once.
			Assert.Single(log.ToString().Split('\n'), line => line.Contains("Achievement unlocked: SecretSpot"));
		}

		[Fact]
		public void CatchingTheLandedUfoWinsItsCar()
		{
			GameHost host = Drive(Save + "}", "wait 12");
			// Before the drive, the UFO's car is not yet available.
			Assert.False(Car.Instance.IsCarAvailable("adamski"));
			Run(host, EastLane + "|hold Accelerate 1 5.2|wait 1");
			Assert.True(Car.Instance.IsCarAvailable("adamski"));
		}

		[Fact]
		public void GiftsSpawnOnlyInTheChristmasPeriodAndTenOfThemWinTheSled()
		{
			// 24 December counts as Christmas and 6 January does not.
			Assert.True(SpecialEvent.IsChristmas(new DateTime(2024, 12, 24)));
			Assert.False(SpecialEvent.IsChristmas(new DateTime(2025, 1, 6)));
			foreach (bool christmas in new[] { false, true })
			{
				GameHost host = GameStart.WithSave(Save + "}");
				Run(host, "click startButton|wait 4");
				// Christmas is set by reflection between the menu and Play, so it is already in
				// force when the level's gifts spawn.
				typeof(SpecialEvent).GetProperty("Christmas").SetValue(null, christmas);
				Run(host, "click playButton|wait 5");
				// Gifts are counted by how many times their marker appears in the screen text.
				int gifts = host.Screen().Split("[CollectibleGift]").Length - 1;
				Assert.True(christmas ? gifts >= 10 : gifts == 0);
			}

			VehicleParent car = Car.Instance.GetVehicleParent();
			for (int i = 0; i < 10; i++)
			{
				// Driving to each gift in turn
				car.rb.position = UnityEngine.Object.FindObjectOfType<CollectibleGift>().transform.position + Vector3.up * 0.5f;
				// 0.1 s of play lets the pickup register before the car moves to the next gift.
				PlayerLoop.Run(0.1f);
			}
			// Ten gifts are enough to win the sled.
			Assert.True(Car.Instance.IsCarAvailable("sled"));
		}
	}
}
