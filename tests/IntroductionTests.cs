/*
 * Plays the introduction from an empty save, checking that its texts follow the input device and
 * that finishing it leads to the menu from then on.
 */
using Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>The first run's introduction, from an empty save to the menu.</summary>
	public class IntroductionTests
	{
		[Fact]
		public void TheTextsNameTheButtonsOfTheDeviceInUse()
		{
			GameHost host = GameStart.WithSave("{}");
			host.Execute("wait 1");
			Assert.Contains("Spin the car with A and D.", host.Screen());

			// A pad press switches the texts from keyboard keys to the stick.
			host.Execute("press UISubmit 1");

			Assert.Contains("Spin the car with the left stick.", host.Screen());
		}

		[Fact]
		public void SpinningFlippingAndStabilizingLeadToTheMenuAndTheIntroductionIsNotShownAgain()
		{
			GameHost host = GameStart.WithSave("{}");

			foreach (string command in new[] { "hold Spin 1 3", "hold Stabilize 1 3", "wait 3", "hold Flip 1 3", "hold Stabilize 1 3", "wait 6" })
			{
				host.Execute(command);
			}

			Assert.Contains("[MenuUI]", host.Screen());
			Assert.Contains("[MenuUI]", GameStart.Restart().Screen());
		}
	}
}
