/*
 * Checks the save data and the level pick with a fresh save on each test. GameStart.SaveFile is
 * read straight from disk to see when a change has been written. The theory cases build the save
 * text by adding fields to a fixed prefix.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The save data's rules and the choice of the level that single-player games load.</summary>
	public class SaveAndLevelTests
	{
		[Fact]
		public void ChangesWaitForAForcedWriteWhileAutomaticWritingIsOff()
		{
			GameStart.WithSave("{\"hasCompletedIntroduction\":1}");
			// While automatic writing is off, a coin change stays in memory only and the file is
			// checked for the old content.
			PlayerData.AllowAutomaticWrite = false;

			PlayerData.CoinAmount = 700;
			Assert.DoesNotContain("\"coinAmount\":700", File.ReadAllText(GameStart.SaveFile));

			// Turning writing back on writes the held change with no other call.
			PlayerData.AllowAutomaticWrite = true;
			Assert.Contains("\"coinAmount\":700", File.ReadAllText(GameStart.SaveFile));
		}

		[Fact]
		public void CarUpgradesComeBackOnePerTypeAndKeepWhatWasSaved()
		{
			GameStart.WithSave("{\"hasCompletedIntroduction\":1}");
			CarUpgradeData[] upgrades = PlayerData.GetCarUpgrades("pickup");
			// One entry per upgrade type, indexed by the enum value, as the Flip lookup relies on.
			Assert.Equal(4, upgrades.Length);

			upgrades[(int)CarUpgradeType.Flip].Upgrade();
			PlayerData.SetCarUpgrades("pickup", upgrades);

			CarUpgradeData flip = PlayerData.GetCarUpgrades("pickup")[(int)CarUpgradeType.Flip];
			Assert.Equal(CarUpgradeType.Flip, flip.Type);
			Assert.Equal(1, flip.Current);
			Assert.Equal(1, flip.Unlocked);
		}

		[Fact]
		public void TheSelectedCarIsClampedToTheLastCar()
		{
			GameStart.WithSave("{\"hasCompletedIntroduction\":1}");
			Car car = Car.Instance;

			// Asking for three past the end stores the last index, TotalCarCount - 1.
			car.SetCarIndexForPlayer(0, car.TotalCarCount + 3);

			Assert.Equal(car.TotalCarCount - 1, car.GetCarIndexForPlayer(0));
		}

		[Theory]
		[InlineData("", LevelName.StuntArena)]
		[InlineData(",\"selectedLevel\":2", LevelName.StuntArena)]
		[InlineData(",\"selectedLevel\":2,\"levelUnlocked_City\":1", LevelName.City)]
		[InlineData(",\"selectedLevel\":3", LevelName.StuntArena)]
		public void SinglePlayerGamesLoadTheSelectedLevelOnlyWhenItIsOpenAndNotMultiplayerOnly(string save, LevelName expected)
		{
			GameStart.WithSave("{\"hasCompletedIntroduction\":1" + save + "}");

			Assert.Equal(expected, Resources.Load<LevelDataLibrary>("LevelDataLibrary").GetSinglePlayerLevelToLoad());
		}
	}
}
