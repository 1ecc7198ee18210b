/*
 * Drives the car in a timed run and checks what the screen reports about driving, jumps, flips,
 * spins, rolls, grinds, drifts, crashes and the score. Each test starts a game from a save that
 * marks the introduction as done, runs input commands through the host in order, and then reads
 * values back out of the screen text with regular expressions. Two tests add their own rail to the
 * scene before driving, and one of them first hides the level's rail. The helpers share no state,
 * so each test builds its own host.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Driving and stunts in a timed run's drive: the level's jump pad and rail, the HUD and the run's score.</summary>
	public class StuntTests
	{
		private static GameHost Drive(params string[] commands)
		{
			// The save is a JSON object; setting hasCompletedIntroduction to 1 lets the game go
			// straight into the drive.
			GameHost host = GameStart.Drive(GameStart.WithSave("{\"hasCompletedIntroduction\":1}"));
			Run(host, commands);
			return host;
		}

		private static void Run(GameHost host, params string[] commands)
		{
			foreach (string command in commands)
			{
				host.Execute(command);
			}
		}

		/// <summary>The car's x, y, z and speed as the screen shows them.</summary>
		private static float[] Car(GameHost host)
		{
			// The pattern needs two spaces before "speed:", so any change to the car line's layout
			// makes the match fail and every Car call break.
			Match car = Regex.Match(host.Screen(), @"\[Car 0\] position: (\S+) (\S+) (\S+)  speed: (\S+)");
			// Groups 1 to 4 hold x, y, z and speed, so index 1 in the returned array is height and
			// index 2 is distance along z; InvariantCulture reads "." as the decimal point on any
			// machine.
			return Enumerable.Range(1, 4).Select(i => float.Parse(car.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
		}

		private static int Number(string screen, string text)
		{
			// A shown "scoreText: 12,345" captures "12,345", and stripping the commas gives 12345.
			// If the label is missing, the parse throws, so the test fails.
			return int.Parse(Regex.Match(screen, text + @": ([\d,]+)").Groups[1].Value.Replace(",", ""));
		}

		/// <summary>Lays a rail along z through the points, its collider on the last stretch, as the level lays its own.</summary>
		private static void LayRail(params Vector3[] points)
		{
			PlayerLoop.Build(() =>
			{
				// Puts the object on the "Rail" layer so it is found the same way as the level's
				// own rail.
				var rail = new GameObject("LaidRail", typeof(BoxCollider), typeof(Rail));
				rail.layer = LayerMask.NameToLayer("Rail");
				// For the points (0,1.8,74) and (0,1.8,114) the collider is centred at (0,1.8,94)
				// and is 40 long along z; points before the last two become transforms only.
				rail.transform.position = (points[points.Length - 2] + points[points.Length - 1]) / 2f;
				rail.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, points[points.Length - 1].z - points[points.Length - 2].z);
				SceneWiring.Set(rail.GetComponent<Rail>(), "myCollider", rail.GetComponent<BoxCollider>());
				// Each point becomes a new GameObject whose transform is handed to the rail, so
				// the rail's path can start higher than its collider.
				SceneWiring.Set(rail.GetComponent<Rail>(), "transforms", points.Select(point => new GameObject("Point") { transform = { position = point } }.transform).ToArray());
			});
		}

		[Fact]
		public void TheCarSpeedsUpTurnsWithTheSteeringAndSlowsWithTheBrake()
		{
			GameHost host = Drive("hold Accelerate,Steer 1,-1 1.5");
			float[] turned = Car(host);
			Assert.True(turned[0] < -3f && turned[2] < -15f, "turned left off the spawn's line");

			Run(host, "hold Accelerate 1 1");
			float fast = Car(host)[3];
			Assert.True(fast > turned[3] + 5f);

			Run(host, "hold Brake 1 0.5");
			Assert.True(Car(host)[3] < fast / 2f);
		}

		[Fact]
		public void ThePadLaunchesTheCarAndTheLandedJumpIsBankedAfterTheCooldown()
		{
			GameHost host = Drive("hold Accelerate 1 2", "wait 0.5");
			// Half a second after leaving the pad the car is expected to be more than 3 units up.
			Assert.True(Car(host)[1] > 3f);
			Assert.Contains(" Jump", host.Screen());

			Run(host, "wait 2");
			string landed = host.Screen();
			int streak = Number(landed, "streakText");
			Assert.True(streak > 1000);
			Assert.Equal(0, Number(landed, "scoreText"));

			Run(host, "wait 4");
			// The banked score may be one above the streak shown before landing, to allow for
			// rounding when it is added.
			Assert.InRange(Number(host.Screen(), "scoreText"), streak, streak + 1);
			Assert.Contains("shows: bankedText", host.Screen());
		}

		[Fact]
		public void AHopTooSmallToBeAJumpAddsNothingToTheNextJump()
		{
			// Runs two fresh games that differ only in a small drop before driving, and compares
			// the jump streaks they report.
			int[] streaks = new[] { false, true }.Select(hop =>
			{
				GameHost host = Drive();
				if (hop)
				{
					// Lifting the rigidbody 0.6 units makes the car fall a short way, which must
					// not count as part of the later jump.
					global::Car.Instance.GetVehicleParent().rb.position += Vector3.up * 0.6f;
				}
				Run(host, "wait 1", "hold Accelerate 1 2", "wait 2.5");
				return Number(host.Screen(), "streakText");
			}).ToArray();
			Assert.Equal(streaks[0], streaks[1]);
		}

		[Fact]
		public void FlipsSpinsAndRollsInTheAirAreNamedOnTheHud()
		{
			GameHost host = Drive("hold Accelerate 1 2", "hold Flip 1 1");
			Assert.Contains("Frontflip", host.Screen());

			foreach (var (action, name) in new[] { ("Spin", "Right spin"), ("Roll", "Right roll") })
			{
				// Stabilizing, waiting, resetting and driving back over the pad puts the car in
				// the air again before each new stunt.
				Run(host, "hold Stabilize 1 1", "wait 4", "hold Reset 1 2.2", "hold Accelerate 1 2", "hold " + action + " 1 1");
				Assert.Contains(name, host.Screen());
			}
		}

		[Fact]
		public void AFlipAndAGrindInOneComboDoubleTheScoreThatIsBanked()
		{
			GameHost host = Drive("hold Accelerate,Boost 1 2", "hold Flip 1 1", "hold Stabilize 1 0.4", "wait 3");
			Match streak = Regex.Match(host.Screen(), @"streakText: ([\d,]+) \*2");
			Assert.True(streak.Success);

			Run(host, "wait 5");
			// The streak is shown with "*2", so the banked value is the shown number doubled; the
			// range allows up to 2 for rounding.
			int banked = int.Parse(streak.Groups[1].Value.Replace(",", "")) * 2;
			Assert.InRange(Number(host.Screen(), "scoreText"), banked, banked + 2);
		}

		[Fact]
		public void LandingOnTheRoofLosesTheComboAndResetPutsTheCarBackOnItsWheels()
		{
			GameHost host = Drive("hold Accelerate 1 2", "hold Flip 1 0.45", "wait 2.5");
			string crashed = host.Screen();
			Assert.Contains("shows: rektText", crashed);
			Assert.DoesNotContain("streakText", crashed);

			Run(host, "wait 5");
			Assert.Equal(0, Number(host.Screen(), "scoreText"));

			Run(host, "hold Reset 1 2.2", "hold Accelerate 1 1");
			float[] car = Car(host);
			// After the reset the car should be low (y under 0.6) and between z -18 and -10, back
			// near the spawn.
			Assert.True(car[1] < 0.6f && car[2] > -18f && car[2] < -10f, "driving on from the spawn");
		}

		[Fact]
		public void LandingOnTheRailAtAnAngleGrindsAlongItAndScores()
		{
			GameHost host = Drive("hold Accelerate,Boost 1 2", "hold Spin 1 0.1", "hold Stabilize 1 0.5", "wait 1.2");
			string grinding = host.Screen();
			Assert.Contains("grind", grinding);
			Assert.True(Car(host)[1] > 2f);

			Run(host, "wait 0.5");
			// Half a second more of grinding must add over 5000 to the stunt count.
			Assert.True(Number(host.Screen(), "stuntText") > Number(grinding, "stuntText") + 5000);
		}

		[Fact]
		public void ARailRightAfterTheFirstGrindsOnAndTheFirstGrindsAgainNextTime()
		{
			GameHost host = Drive();
			LayRail(new Vector3(0f, 1.8f, 74f), new Vector3(0f, 1.8f, 114f));
			// Joined with "|" so the same four commands can be split and run again after the
			// reset.
			const string grind = "hold Accelerate,Boost 1 2|hold Spin 1 0.1|hold Stabilize 1 0.5|wait 1.2";
			Run(host, grind.Split('|'));
			Run(host, "wait 2.4");
			float[] car = Car(host);
			// A z past 80 puts the car on the laid rail from 74 to 114, not on the first rail.
			Assert.True(car[1] > 2f && car[2] > 80f, "grinding the second rail");

			Run(host, "wait 4", "hold Reset 1 2.2");
			Run(host, grind.Split('|'));
			car = Car(host);
			Assert.True(car[1] > 2f && car[2] > 40f, "grinding the first rail again");
		}

		[Fact]
		public void ALandingOnARailThatComesDownFromAboveGrindsAlongIt()
		{
			GameHost host = Drive();
			// Hiding the level's rail means only the laid rail, which drops from y 10 to 2, can be
			// ground.
			GameObject.Find("Rail").SetActive(false);
			LayRail(new Vector3(0f, 10f, 20f), new Vector3(0f, 2f, 33f), new Vector3(0f, 2f, 73f));
			Run(host, "hold Accelerate,Boost 1 2", "hold Spin 1 0.1", "hold Stabilize 1 0.5", "wait 1.2");
			Assert.Contains("grind", host.Screen());
			Assert.True(Car(host)[1] > 2f);
		}

		[Fact]
		public void AHandbrakeTurnDriftsAndTheDriftIsBanked()
		{
			GameHost host = Drive("hold Accelerate,Steer 1,-1 1.5", "hold Accelerate 1 2", "hold Accelerate,Steer,Handbrake 1 0.5");
			Assert.Contains(" Drift", host.Screen());

			Run(host, "wait 5");
			Assert.True(Number(host.Screen(), "scoreText") > 0);
		}
	}
}
