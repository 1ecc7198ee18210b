using Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Tutorial mode: a timed run on the tutorial challenges whose hints show over the controls.</summary>
	public class TutorialTests
	{
		[Fact]
		public void TheTutorialShowsTheSteeringAndStuntHintsAndKeepsTheirCounts()
		{
			GameHost host = GameStart.WithSave("{\"hasCompletedIntroduction\":1,\"selectedMode\":2}");
			host.Execute("click modeRightButton");
			Assert.Contains("startButtonText: Start tutorial", host.Screen());
			GameStart.Drive(host);
			Assert.Contains("left: (left button)", host.Screen());
			Assert.Contains("right: (right button)", host.Screen());

			// Off the jump pad: in the air the stunt hint shows; the landed jump finishes the steering challenge
			host.Execute("hold Accelerate 1 1.8");
			host.Execute("wait 1.5");
			Assert.Contains("hintText: Flip the car with W and S.", host.Screen());
			host.Execute("wait 2");
			host.Execute("quit");

			GameStart.Restart();
			Assert.Equal(1, PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_STEERING, 0));
			Assert.Equal(0, PlayerData.GetInt(PlayerData.Keys.TUTORIAL_SHOWN_FLIP, 0));
		}
	}
}
