/*
 * Drives local multiplayer through the game's own screens by typed host commands, from the
 * player-count and car screens through the setup into matches. ToSetup and Play reach a match so
 * each test only adds the steps its mode needs. Place then sets a car down at rest so that the
 * physics reports the contact the mode scores on. Ranking reads the results rows as "P<n> <score>"
 * strings that the assertions compare in order. Each test builds a new host from the same save, so
 * no test depends on another's state.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Rekt.Challenges;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Local multiplayer from the menu: the player count, each player's car, the setup, a match of each mode with its
	/// win rule, the results and pause. Player 0 plays on the keyboard, the others on pads that a press plugs in. The
	/// contacts the modes need are made by placing cars, which the engine stand-in's physics reports.
	/// </summary>
	public class MultiplayerTests
	{
		/// <summary>
		/// The save skips the introduction, so the start button leads straight to the player-count
		/// screen that ToSetup and the first test use.
		/// </summary>
		private const string Save = "{\"hasCompletedIntroduction\":1,\"selectedMode\":2}";

		/// <summary>
		/// Goes from the menu to the setup screen with 2 + extraPlayers players, each readied on
		/// the car screen with the first car.
		/// </summary>
		private static GameHost ToSetup(int extraPlayers = 0)
		{
			GameHost host = GameStart.WithSave(Save);
			host.Execute("click startButton");
			// Each right step raises the count by one from the two that ToSetup expects.
			for (int i = 0; i < extraPlayers; i++)
			{
				host.Execute("move right");
			}
			host.Execute("press UISubmit");
			host.Execute("wait 1");
			// Each player readies on their own device, so the index is added to the command;
			// players 0 and 1 are always readied, so with extraPlayers 2 the loop presses for 0 to
			// 3.
			for (int player = 0; player < 2 + extraPlayers; player++)
			{
				host.Execute("press UISubmit " + player);
			}
			// Waits out the ready countdown; the locked-car test shows it still reading 2 at 1.5
			// seconds, so 4.5 leaves room to reach the setup screen.
			host.Execute("wait 4.5");
			return host;
		}

		/// <summary>Steps the mode right from score attack, sets the time limit with that many taps, plays and waits into the countdown.</summary>
		private static GameHost Play(int modeSteps, int timeTaps = 0, int extraPlayers = 0)
		{
			GameHost host = ToSetup(extraPlayers);
			// Steps count from score attack in the order the tests use: 1 Baja, 2 Capture the
			// crown, 3 Virus, 4 Free roam, 5 Party.
			for (int i = 0; i < modeSteps; i++)
			{
				host.Execute("move right");
			}
			if (timeTaps > 0)
			{
				host.Execute("click settingsButton");
				// Moves down from the first settings row, where each submit that follows steps the
				// time limit once.
				host.Execute("move down");
				for (int i = 0; i < timeTaps; i++)
				{
					host.Execute("press UISubmit");
				}
				host.Execute("wait 0.3");
				host.Execute("press UICancel");
			}
			host.Execute("click playButton");
			// Covers the level load into the countdown; tests that act on cars wait a further 3
			// seconds or more so that the match has begun.
			host.Execute("wait 5");
			return host;
		}

		/// <summary>
		/// Puts a player's car at rest, upright, half a unit up at the given ground point, so the
		/// match's next physics step sees it there.
		/// </summary>
		private static void Place(int player, float x, float z)
		{
			VehicleParent car = Car.Instance.GetVehicleParent(player);
			car.rb.velocity = Vector3.zero;
			car.rb.position = new Vector3(x, 0.5f, z);
			car.transform.rotation = Quaternion.identity;
		}

		/// <summary>The results' rows from first place on: each row's player label and score.</summary>
		private static string[] Ranking(GameHost host)
		{
			// The score group is optional, so a row with no score gives "P1 " and free roam
			// compares it trimmed; a row "placeLabel: 1. playerLabel: ... P1 scoreLabel: 500"
			// gives "P1 500".
			return Regex.Matches(host.Screen(), @"placeLabel: \d\.\s+playerLabel: .*?(P\d)(?:\s+scoreLabel: (.*))?")
				.Select(m => m.Groups[1].Value + " " + m.Groups[2].Value.Trim()).ToArray();
		}

		[Fact]
		public void TheCountGoesFromTwoToFourEachPlayerGetsACarAndBackLeavesToTheMenu()
		{
			GameHost host = GameStart.WithSave(Save);
			host.Execute("click startButton");
			// A left step from the default count reaches the smallest count, two players.
			host.Execute("move left");
			Assert.Equal(2, Regex.Matches(host.Screen(), @"\[player\]").Count);
			// Three right steps from two end at four, so the count stops at four instead of
			// wrapping back to two.
			for (int i = 0; i < 3; i++)
			{
				host.Execute("move right");
			}
			Assert.Equal(4, Regex.Matches(host.Screen(), @"\[player\]").Count);

			host.Execute("press UISubmit");
			host.Execute("wait 1");
			string screen = host.Screen();
			Assert.Equal(4, Regex.Matches(screen, "carLabel: Compact").Count);
			// Car 3, the fourth car, stands at x 6; the Baja test puts car 0 at -6 and car 1 at
			// -2, so the start spots are four units apart.
			Assert.Contains("[Car 3] position: 6.0 0.5 10.0", screen);

			host.Execute("press UICancel");
			Assert.Contains("[MenuUI]", host.Screen());
		}

		[Fact]
		public void ALockedCarCannotBeReadiedAndAnUnreadyStopsTheCountdown()
		{
			GameHost host = GameStart.WithSave(Save);
			host.Execute("click startButton");
			host.Execute("press UISubmit");
			host.Execute("wait 1");
			// The car right of the first one is locked, so player 0's submit is refused and the
			// screen waits for players.
			host.Execute("move right");
			host.Execute("press UISubmit");
			host.Execute("press UISubmit 1");
			Assert.Contains("statusLabel: Locked", host.Screen());
			Assert.Contains("continueLabel: Waiting for players", host.Screen());

			// Back on the first car, player 0 readies; both are ready, so the countdown starts and
			// reads 2 after 1.5 seconds.
			host.Execute("move left");
			host.Execute("press UISubmit");
			host.Execute("wait 1.5");
			Assert.Contains("continueLabel: 2", host.Screen());
			// Player 1 unreadies, and 3 more seconds would have ended the countdown, so still
			// waiting proves it was stopped.
			host.Execute("press UICancel 1");
			host.Execute("wait 3");
			Assert.Contains("continueLabel: Waiting for players", host.Screen());

			host.Execute("press UISubmit 1");
			host.Execute("wait 4.5");
			Assert.Contains("[MultiplayerSetupUI]", host.Screen());
		}

		[Fact]
		public void ACarSpawnedAgainAfterAnotherCarWasRemovedReplacesItsPlayersOwnCar()
		{
			GameHost host = Play(0);
			// Removes player 0's car and spawns one for player 1; afterwards only one car is
			// shown, and the lookup at index 0 gives the player 1 car.
			Car.Instance.RemoveCar(0);
			Car.Instance.SpawnCar(1);
			host.Execute("wait 0.1");
			Assert.Equal(1, Car.Instance.GetVehicleParent(0).PlayerID);
			Assert.Single(Regex.Matches(host.Screen(), @"\[Car \d\]"));
		}

		[Fact]
		public void TheFollowerLosesTheSlipstreamWhenTheLeaderSlowsDown()
		{
			GameHost host = Play(0);
			host.Execute("wait 3");
			VehicleParent leader = Car.Instance.GetVehicleParent(0), follower = Car.Instance.GetVehicleParent(1);
			// Points the leader's slipstream check at the Vehicles layer so that its look-up can
			// find the other car.
			SceneWiring.Set(leader.GetComponent<SlipstreamController>(), "vehicleMask", (LayerMask)LayerMask.GetMask("Vehicles"));
			// The leader stands 12 units ahead on the z axis, and both move forward at 20, so the
			// follower is in the leader's wake.
			Place(0, 0f, 20f);
			Place(1, 0f, 8f);
			leader.rb.velocity = follower.rb.velocity = new Vector3(0f, 0f, 20f);
			host.Execute("wait 0.05");
			Assert.True(follower.slipstream > 0f);

			// With only the leader stopped, the follower's slipstream drops to zero within one
			// short wait.
			leader.rb.velocity = Vector3.zero;
			host.Execute("wait 0.05");
			Assert.Equal(0f, follower.slipstream);
		}

		[Fact]
		public void SetupWrapsTheModesKeepsBajaOffArenaOnlyLevelsAndPlaysTheChoice()
		{
			GameHost host = ToSetup();
			// Stepping left from score attack wraps to the last mode, Party.
			host.Execute("move left");
			Assert.Contains("modeNameLabel: Party", host.Screen());

			host.Execute("move right");
			// Down moves to the level row, where stepping left goes to Techtropolis and then to
			// Random.
			host.Execute("move down");
			host.Execute("move left");
			Assert.Contains("levelNameLabel: Techtropolis", host.Screen());
			host.Execute("move left");
			Assert.Contains("levelNameLabel: Random", host.Screen());
			host.Execute("move up");
			// Back on the mode row, a right step to Baja changes the level from Random to Stunt
			// Arena.
			host.Execute("move right");
			Assert.Contains("modeNameLabel: Baja", host.Screen());
			Assert.Contains("levelNameLabel: Stunt Arena", host.Screen());

			host.Execute("click controlsButton");
			// On the controls screen, the left step shows the Slide row as slide 3.
			host.Execute("move left");
			Assert.Contains("Slide: slide 3", host.Screen());
			host.Execute("wait 0.3");
			host.Execute("press UICancel");

			host.Execute("click playButton");
			host.Execute("wait 5");
			string screen = host.Screen();
			Assert.Contains("gameModeLabel: Baja", screen);
			// Both players start a Baja match at 0 of 5 checkpoints, the number that ends the
			// match in the Baja test.
			Assert.Equal(2, Regex.Matches(screen, "scoreLabel: 0/5").Count);
			Assert.Contains("[Car 0] position: -6.0 0.5 10.0", screen);
			Assert.Contains("[Car 1] position: -2.0 0.5 10.0", screen);
		}

		[Fact]
		public void ScoreAttackRanksTheScorerFirstCountsTheWinAndRetryPlaysAgain()
		{
			// Nine taps set the time limit, and the match is over within the 65 seconds that the
			// test waits after the countdown.
			GameHost host = Play(0, timeTaps: 9);
			host.Execute("wait 3");
			// Reports a 500-point stunt for player 0 only, so P1 is ranked first with 500 and P2
			// follows with 0.
			Car.Instance.GetVehicleParent(0).StuntDetect.ObstacleHit("ramp", ChallengeActionType.Unknown, 500, false);
			host.Execute("wait 62");
			Assert.Equal(new[] { "P1 500", "P2 0" }, Ranking(host));
			// The wins counter shows only after a further wait, once the results screen has moved
			// on.
			host.Execute("wait 4");
			Assert.Contains("winsLabel: 1", host.Screen());

			host.Execute("click retryButton");
			host.Execute("wait 5");
			Assert.Contains("gameModeLabel: Score attack", host.Screen());
			host.Execute("wait 65");
			// In the replay neither player scores, so both show 0 and the wins label stays at 1
			// from the first match.
			Assert.Equal(new[] { "P1 0", "P2 0" }, Ranking(host));
			host.Execute("wait 4");
			Assert.Contains("winsLabel: 1", host.Screen());

			host.Execute("click exitButton");
			host.Execute("wait 1");
			Assert.Contains("[MenuUI]", host.Screen());
		}

		[Fact]
		public void BajaEndsWhenAPlayerTakesTheSetNumberOfCheckpoints()
		{
			GameHost host = Play(1);
			host.Execute("wait 3");
			// Each pass finds the current checkpoint and drops player 1 on it; the match must
			// still be running before the fifth pickup.
			for (int i = 0; i < 5; i++)
			{
				Assert.DoesNotContain("[MultiplayerGameOverUI]", host.Screen());
				Vector3 checkpoint = Object.FindObjectOfType<CollectibleBaja>().transform.position;
				Place(1, checkpoint.x, checkpoint.z);
				host.Execute("wait 0.5");
			}
			host.Execute("wait 2");
			// Five checkpoints for player 1 end the match, ranked P2 5, P1 0.
			Assert.Equal(new[] { "P2 5", "P1 0" }, Ranking(host));
		}

		[Fact]
		public void TheCrownRunsItsHoldersClockAndAHitStealsIt()
		{
			GameHost host = Play(2);
			host.Execute("wait 3");
			// Player 0 is placed at the origin to take the crown; after 10 seconds its clock reads
			// 50.x while player 1's is still 60.0, so only the holder's clock counts down from 60.
			Place(0, 0f, 0f);
			host.Execute("wait 10");
			Assert.Matches(@"scoreLabel: 50\.\d sec\s+nameLabel: .*\s+scoreLabel: 60\.0 sec", host.Screen());

			// Player 1 lands 2.5 units behind the holder, which is the hit that takes the crown;
			// P2's clock then runs to 0.0 and wins, and P1's stays at 50.
			Place(1, 0f, -2.5f);
			host.Execute("wait 63");
			// The tenths of P1's clock depend on frame timing, so they are set to 50.0 before the
			// compare.
			Assert.Equal(new[] { "P2 0.0 sec", "P1 50.0 sec" }, Ranking(host).Select(r => Regex.Replace(r, @"50\.\d", "50.0")).ToArray());
		}

		[Fact]
		public void VirusSpreadsByContactAndTheInfectorScores()
		{
			GameHost host = Play(3);
			host.Execute("wait 6");
			// The two cars are placed 2.5 units apart after the 6-second wait; two seconds later
			// the scores read 3 for the first place and 0 for the second.
			Place(0, -6f, 10f);
			Place(1, -6f, 7.5f);
			host.Execute("wait 2");
			Assert.Equal(new[] { "3", "0" }, Ranking(host).Select(r => r.Split(' ')[1]).ToArray());
		}

		[Fact]
		public void PartyPicksAnotherModeOnRestartAndFreeRoamEndsAtItsTimeLimitWithNoWinner()
		{
			// Starts a Party match with four players and notes which mode it picked.
			GameHost host = Play(5, extraPlayers: 2);
			string first = Regex.Match(host.Screen(), "gameModeLabel: (.*)").Groups[1].Value;
			host.Execute("wait 3");
			// Player 3's pad opens the pause menu, and three down steps reach the restart entry.
			host.Execute("press Start 3");
			for (int i = 0; i < 3; i++)
			{
				host.Execute("move down");
			}
			host.Execute("press UISubmit");
			host.Execute("wait 5");
			string second = Regex.Match(host.Screen(), "gameModeLabel: (.*)").Groups[1].Value;
			// The restart must pick a different mode from the four listed, and it keeps all four
			// players.
			Assert.NotEqual(first, second);
			Assert.Contains(second, new[] { "Score attack", "Baja", "Capture the crown", "Virus" });
			Assert.Equal(4, Regex.Matches(host.Screen(), "nameLabel").Count);

			// Free roam with one tap; Start on the keyboard opens the settings screen, and exit
			// goes back to the match.
			host = Play(4, timeTaps: 1);
			host.Execute("wait 3");
			host.Execute("press Start");
			Assert.Contains("[GameSettingsUI]", host.Screen());
			host.Execute("click exitButton");
			host.Execute("wait 62");
			// Free roam rows have no score, so the labels alone are compared.
			Assert.Equal(new[] { "P1", "P2" }, Ranking(host).Select(r => r.Trim()).ToArray());
			host.Execute("wait 4");
			// No player gets a win, and the setup screen still shows Free roam for the next match.
			Assert.DoesNotContain("winsLabel: 1", host.Screen());
			host.Execute("click setupButton");
			Assert.Contains("modeNameLabel: Free roam", host.Screen());
		}
	}
}
