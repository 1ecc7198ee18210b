/*
 * Turns replay recording on in the settings on the phone platform, plays a timed run to the
 * results and presses the replay button there. Exceptions raised during the run are collected from
 * the loop's event. The test passes if none is thrown, the results are still on screen, and the
 * replay button can't be pressed and sits left of its anchor.
 */
using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Replay recording where the device has no screen recording.</summary>
	public class ReplayTests
	{
		[Fact]
		public void WithRecordingOnARunReachesTheResultsWithoutAReplayButton()
		{
			// These save flags keep the start-up prompts from covering the settings button.
			GameHost host = GameStart.WithSave("{\"hasCompletedIntroduction\":1,\"askedForGDPRConsent\":1,\"hasSeenCheatHighscorePopup\":1}", RuntimePlatform.IPhonePlayer);
			var thrown = new List<Exception>();
			// The handler is removed before the asserts, because the event is static and would
			// keep collecting in later tests.
			PlayerLoop.ExceptionThrown += thrown.Add;
			foreach (string command in new[] { "click settingsButton", "click Replay recording", "click exitButton", "wait 1" })
			{
				host.Execute(command);
			}
			GameStart.Drive(host);
			// The replay click must change nothing, since the results text is still checked
			// afterwards.
			foreach (string command in new[] { "wait 100", "click nextButton", "wait 6", "click replayButton" })
			{
				host.Execute(command);
			}
			PlayerLoop.ExceptionThrown -= thrown.Add;

			Assert.Contains("scoreInfoText", host.Screen());
			Button replay = SceneWiring.Get<Button>(UnityEngine.Object.FindObjectOfType<ScoreUI>(), "replayButton");
			Assert.False(replay.interactable);
			Assert.True(replay.GetComponent<RectTransform>().anchoredPosition.x < 0f);
			Assert.Empty(thrown);
		}
	}
}
