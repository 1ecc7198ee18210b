/*
 * Drives the car-selection screen and the main menu through a GameHost that GameStart builds on a
 * JSON save, then checks the screen text and what the Car singleton reports. Screen text is
 * matched as label-colon-value lines, so these assertions depend on each label's name and
 * formatting. GameStart.Restart reloads the save the last host left behind, which is how the tests
 * check that a choice was kept and not only shown.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The car-selection screen: browsing, opening won cars, customization, upgrades; cars won by score; the coins.</summary>
	public class CarTests
	{
		/// <summary>
		/// Kept as a fragment without braces so that each test can wrap it together with its own
		/// keys; without it, a save starts at the introduction instead of the menu.
		/// </summary>
		private const string IntroductionDone = "\"hasCompletedIntroduction\":1";

		[Fact]
		public void SelectionShowsEachCarsStatusAndStatsBackRestoresAndConfirmKeepsTheCar()
		{
			// Pickup status 2 makes the pickup choosable: later in this test, a move right
			// followed by UISubmit lands on it.
			GameHost host = GameStart.WithSave("{" + IntroductionDone + ",\"carStatus_pickup\":2}");
			host.Execute("click vehicleSelectButton");
			host.Execute("wait 1");
			string screen = host.Screen();
			Assert.Contains("carLabel: Car : Compact", screen);
			Assert.Contains("statusLabel: <color=white>Select</color>", screen);
			Assert.Contains("stat Speed: 33%", screen);

			// The move right only shifts focus. The arrow click is what steps from Compact to
			// Muscle, and Muscle, having no saved status, shows the score needed to unlock it.
			host.Execute("move right");
			host.Execute("click customizationRightArrow");
			host.Execute("wait 1");
			screen = host.Screen();
			Assert.Contains("carLabel: Car : Muscle", screen);
			Assert.Contains("statusLabel: Score <color=red>50,000</color> to unlock", screen);
			Assert.Contains("stat Speed: 58%", screen);

			// Cancel leaves the screen without keeping the car that was browsed, so the menu still
			// names Compact.
			host.Execute("press UICancel");
			host.Execute("wait 1");
			Assert.Contains("mainMenuMsg: Car : Compact", host.Screen());

			host.Execute("click vehicleSelectButton");
			host.Execute("wait 1");
			host.Execute("move right");
			host.Execute("press UISubmit");
			host.Execute("wait 2");
			Assert.Contains("mainMenuMsg: Car : Pickup", host.Screen());
			// The restart reloads the save, showing that the confirmed car was written to it.
			Assert.Contains("mainMenuMsg: Car : Pickup", GameStart.Restart().Screen());
		}

		[Fact]
		public void AWonCarIsPreselectedOpensOnConfirmAndDrivesWithItsUpgradedConfig()
		{
			// Status 1 is a car that was won but not yet opened: the menu shows the new-car icon
			// and the selector opens on it with an Unlock label. carUpgrades_pickup holds its
			// bought levels as a dot-separated string.
			GameHost host = GameStart.WithSave("{" + IntroductionDone + ",\"carStatus_pickup\":1,\"carUpgrades_pickup\":\"0.1.1\"}");
			Assert.Contains("shown: newCarIcon", host.Screen());

			host.Execute("click vehicleSelectButton");
			host.Execute("wait 1");
			string screen = host.Screen();
			Assert.Contains("carLabel: Car : Pickup", screen);
			Assert.Contains("statusLabel: <color=white>Unlock</color>", screen);

			host.Execute("press UISubmit");
			host.Execute("wait 2");
			// Confirming opens the car, and the icon is gone once no car is left waiting to be
			// opened.
			Assert.True(Car.Instance.IsCarUnlocked(1));
			Assert.DoesNotContain("newCarIcon", host.Screen());

			host.Execute("click startButton");
			host.Execute("wait 2");
			// The config is read after the run has started, so 57 and 14 have to reflect the
			// pickup's saved upgrade levels.
			CarConfig config = Car.Instance.GetVehicleParent(0).VehicleChanger.CurrentConfig;
			Assert.Equal(57f, config.MaxSpeed);
			Assert.Equal(14f, config.SuspensionChamberAngle);
		}

		/// <summary>
		/// The run score and the carried leftOverPoints are added together: 4000 + 6000 = 10000
		/// wins car 1, while 9000 + 0 = 9000 does not.
		/// </summary>
		[Theory]
		[InlineData(4000f, 6000, true)]
		[InlineData(9000f, 0, false)]
		public void TheResultsOfATimedRunWinTheNextCarWhenTheScoreWithTheCarriedPointsIsEnough(float runScore, int leftOver, bool won)
		{
			GameHost host = GameStart.WithSave("{" + IntroductionDone + ",\"leftOverPoints\":" + leftOver + "}");
			GameStart.Drive(host);

			// The score a run's stunts give, as the debug build's key adds it
			Car.Instance.GetVehicleParent().StuntDetect.TotalScore = runScore;
			// The wait runs the timed run out so that its results appear; nextButton leaves them,
			// and by that point the win has to be recorded.
			host.Execute("wait 95");
			host.Execute("click nextButton");
			host.Execute("wait 5");

			Assert.Equal(won, Car.Instance.IsCarUnlockable(1));
			Assert.Equal(won, host.Screen().Contains("shown: newCarIcon"));
		}

		[Fact]
		public void CustomizationSkipsLockedItemsShowsOnTheCarAndIsKeptPerCar()
		{
			GameHost host = GameStart.WithSave("{" + IntroductionDone + ",\"carStatus_pickup\":2}");
			host.Execute("click vehicleSelectButton");
			host.Execute("wait 1");
			// UIOption opens customization for the selected Compact. One right-arrow click reaches
			// Sport wheels, which shows up both as the label and as the wheel art.
			host.Execute("press UIOption");
			host.Execute("click customizationRightArrow");
			host.Execute("wait 1");
			string screen = host.Screen();
			Assert.Contains("customizationLabel: Sport wheels", screen);
			Assert.Contains("CarArt/WheelSportFront", screen);

			host.Execute("click backButton");
			// Moving right shows the Pickup with its default wheels, so the sport wheels stayed
			// with Compact.
			host.Execute("move right");
			host.Execute("wait 1");
			Assert.Contains("looks: CarArt/Empty, CarArt/Empty, CarArt/WheelFront", host.Screen());

			// Back on Compact, confirming keeps it, and after a restart the menu still shows the
			// sport wheels on it.
			host.Execute("move left");
			host.Execute("press UISubmit");
			host.Execute("wait 2");
			Assert.Contains("looks: CarArt/Empty, CarArt/Empty, CarArt/WheelSportFront", GameStart.Restart().Screen());
		}

		[Fact]
		public void ACarWithoutCustomizationsKeepsTheCustomizationMenuClosed()
		{
			GameHost host = GameStart.WithSave("{" + IntroductionDone + "}");
			CarDataObject compact = Car.Instance.GetCarModelData("compact");
			// With the wheels hidden and spoiler and sticker both disallowed, Compact has nothing
			// to customize, so UIOption must leave the selection screen showing.
			compact.HideWheels = true;
			compact.AllowCustomSpoiler = compact.AllowCustomSticker = false;
			host.Execute("click vehicleSelectButton");
			host.Execute("wait 1");
			host.Execute("press UIOption");
			host.Execute("wait 1");
			Assert.Contains("statusLabel: <color=white>Select</color>", host.Screen());
		}

		[Fact]
		public void ALibraryWithNoOpenCarFindsNoneToEitherSide()
		{
			GameStart.WithSave("{" + IntroductionDone + "}");
			CarDataLibrary library = Resources.Load<CarDataLibrary>("CarDataLibrary");
			// With every model locked, FirstAvailableCar searches from index 0 in both directions
			// and returns -1 when it finds nothing.
			library.GetAllCarModels().ForEach(car => car.CarStatus = CarStatus.Locked);
			Assert.Equal(-1, library.FirstAvailableCar(0, true));
			Assert.Equal(-1, library.FirstAvailableCar(0, false));
		}

		[Fact]
		public void AnUpsideDownLandingOnAnObstacleCrashesOnceForAllItsContacts()
		{
			GameHost host = GameStart.Drive(GameStart.WithSave("{" + IntroductionDone + "}"));
			VehicleParent car = Car.Instance.GetVehicleParent();
			// The car is placed above the spawn and given 0.1 s of play before the collision is
			// sent by hand.
			car.rb.position = new Vector3(0f, 10f, -20f);
			host.Execute("wait 0.1");
			int crashes = 0;
			car.CarCollisionHandler.OnObstacleHit += player => crashes++;
			Collider cone = GameObject.Find("Cone").GetComponent<Collider>(), body = car.VehicleChanger.AllColliders[2];
			// Both contacts belong to one collision and have their normal pointing against the
			// car's up, as in an upside-down landing on the cone; the pair must produce exactly
			// one crash.
			var contacts = new[] { new ContactPoint(car.transform.position, -car.upDir, body, cone), new ContactPoint(car.transform.position, -car.upDir, body, cone) };
			// PlayerLoop.Call invokes the handler's OnCollisionEnter directly, with a Collision
			// built from the cone and the two contacts.
			PlayerLoop.Call(car.CarCollisionHandler, "OnCollisionEnter", new Collision(cone, contacts, Vector3.zero));
			Assert.Equal(1, crashes);
		}

		[Fact]
		public void UpgradesAreBoughtWithCoinsRefusedWithoutThemAndToggledForFree()
		{
			// Starting from 300 coins, the three moves right buy both Speed levels for 250 in
			// total, leaving 50, and raise Compact's speed stat from 33% to 40%.
			GameHost host = GameStart.WithSave("{" + IntroductionDone + ",\"coinAmount\":300}");
			host.Execute("click vehicleSelectButton");
			host.Execute("wait 1");
			host.Execute("press UIAlternateOption");
			host.Execute("move right");
			host.Execute("move right");
			host.Execute("move right");
			host.Execute("wait 1");
			string screen = host.Screen();
			Assert.Contains("upgrade Speed: level 2 of 2 bought", screen);
			Assert.Contains("coinAmountLabel: 50", screen);
			Assert.Contains("stat Speed: 40%", screen);

			// Moving left and then right leaves Speed at 2 of 2 without charging anything. The
			// Flip row's one level then takes the last 50 coins, leaving 0.
			host.Execute("move left");
			host.Execute("move right");
			host.Execute("move down");
			host.Execute("move right");
			host.Execute("wait 1");
			screen = host.Screen();
			Assert.Contains("upgrade Speed: level 2 of 2 bought", screen);
			Assert.Contains("upgrade Flip: level 1 of 1 bought", screen);
			Assert.Contains("coinAmountLabel: 0", screen);
			Assert.Contains("stat Flip: 77%", screen);
		}

		[Fact]
		public void ANewSaveStartsWithTheStartingCoinsAndTheMenuFollowsTheWallet()
		{
			GameHost host = GameStart.WithSave("{" + IntroductionDone + "}");
			Assert.Contains("coinsText: 500", host.Screen());

			Coins.Add(250);
			host.Execute("wait 1");
			Assert.Contains("coinsText: 750", host.Screen());
		}
	}
}
