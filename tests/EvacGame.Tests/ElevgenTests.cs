using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Schemas;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace EvacGame.Tests {
	/// <summary>The random scenario, the level editor and the scenario editor with its files.</summary>
	public class ElevgenTests {
		private static void Run(Play play, params string[] lines) {
			foreach (string line in lines)
				play.Session.Run(line);
		}

		private static ElevgenAircraftDamageType Damage(ElevgenScenarioType scenario, ElevgenAircraftComponentType component) {
			return scenario.ElevgenAircraftDamageSet.Single(d => d.ElevgenAircraftComponent == component);
		}

		/// <summary>Runs until the game over message offers its buttons; returns the tip shown.</summary>
		private static string GameOverTip(Play play) {
			Assert.True(play.Until(() => GameObject.Find("RetryOrExitButtons") != null, 30));
			return GameObject.Find("GameOverText").GetComponent<Text>().text;
		}

		/// <summary>Ends the run for the cause, as the user's rules do, and waits for the message.</summary>
		private static string GameOver(Play play, GameOverManager.FatalErrorCause cause) {
			GameOverManager.gameOverManagerInstance.GameOver(cause);
			return GameOverTip(play);
		}

		/// <summary>
		/// Makes a scenario in the scenario editor from a scratch folder (its danger settings, the user in the left
		/// aisle seat at the length given, the share of seats taken), simulates it and plays the test in it.
		/// </summary>
		private static void PlayEdited(string danger, int userLength, int occupied, Action<Play, SimulationManagerForMG> test) {
			InScenarioEditor(play => {
				Run(play, new[] { "wait 1", "tap CreateNewScenario", "tap NextButton", "tap NextButton" }.Concat(danger.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim())).Concat(new[] { "tap NextButton",
					"set UserSeatLengthPercentagePanel/Slider " + userLength, "set UserSeatWidthPercentagePanel/Slider 38", "set OccupiedSeatsPercentagePanel/Slider " + occupied, "tap NextButton", "tap StartSimulation" }).ToArray());
				test(play, (SimulationManagerForMG)SimulationManager.simulationManagerInstance);
			});
		}

		/// <summary>Starts the scenario editor in a scratch folder (where it saves, as the code does) and plays the test in it.</summary>
		private static void InScenarioEditor(Action<Play> test) {
			string previous = Directory.GetCurrentDirectory();
			using (var play = new Play()) {
				Directory.CreateDirectory(play.DataPath);
				Directory.SetCurrentDirectory(play.DataPath);
				try {
					play.Session.Start("ElevgenUI");
					test(play);
				} finally {
					Directory.SetCurrentDirectory(previous);
				}
			}
		}

		/// <summary>Waits until the behaviour is offered, then chooses it.</summary>
		private static void Await(Play play, string name, string target = null) {
			UserControls controls = UnityEngine.Object.FindObjectOfType<UserControls>();
			Assert.True(play.UntilGameTime(() => controls.GetOfferedBehaviors().Any(b => b.Name == name && (target == null || b.Target == target)), 10), name);
			Assert.True(play.Session.Choose(name, target));
		}

		[Fact]
		public void UserUprightInTheCabinSmokeMeetsItsGameOverAndTheFlamesKnockPassengersOut() {
			// Flames at the front, smoke over the middle of the cabin, where the user sits.
			PlayEdited("tap FireToggle; set FRange1PreSlider 85; set FRange2PreSlider 100; set FRange1PostSlider 85; set FRange2PostSlider 100; "
				+ "tap SmokeToggle; set SRange1PreSlider 30; set SRange2PreSlider 70; set SRange1PostSlider 30; set SRange2PostSlider 70", 50, 30, (play, manager) => {
				UserPassenger user = manager.userPassenger;
				Await(play, "StandUp");
				Await(play, "StepOnAisle");
				Await(play, "BendDown");
				play.Session.Wait(8f);
				Assert.False(user.gameOver);
				Assert.Contains(manager.passengers, p => p.currentLeafBehavior.Name == "IdleFlamesKO");
				// Upright, past the 7 s the user may breathe the smoke.
				Await(play, "Rise");
				Assert.True(play.UntilGameTime(() => user.gameOver, 7f));
				Assert.Equal("俯下身子,阻止\n烟雾从你的鼻子和嘴巴里进去", GameOverTip(play));
			});
		}

		[Fact]
		public void UserWhoLeavesByTheOverwingExitAndWalksStraightOffTheWingSlideReachesSafety() {
			PlayEdited(string.Empty, 64, 0, (play, manager) => {
				Await(play, "StandUp");
				Await(play, "SideStep", "Left");
				Await(play, "SideStep", "Left");
				Await(play, "OpenOverwingDoor", "LeftOverwing1");
				Await(play, "ExitOverwingDoor", "LeftOverwing1");
				Await(play, "JumpAndSlide", "LeftOverwing1");
				play.WalkUntil(() => manager.userPassenger.gameOver);
				Assert.Equal("已经成功完成疏散", GameOverTip(play));
			});
		}

		[Fact]
		public void FullCabinFillsTheSeatsLeftBesideTheUsersWayOutAndTheOverwingRows() {
			PlayEdited(string.Empty, 50, 100, (play, manager) => {
				// Every seat but the 12 of the two overwing exits' rows (the user sits by the aisle), each once.
				EmergencyScenarioType played = manager.emergencyScenario;
				Assert.Equal(manager.airplane.GetSeatNumber() - 12, manager.passengers.Length);
				Assert.Equal(manager.passengers.Length, played.DynamicData.PassengersTracks.Select(t => t.InitialSeat.Row + "" + t.InitialSeat.Column).Distinct().Count());
			});
		}

		[Fact]
		public void RandomScenarioPlaysToItsGameOverAndTheButtonsLeadOn() {
			using (var play = new Play()) {
				play.Session.Start("AirbusA320");
				ElevgenScenarioType first = ElevgenRandom.instance.currentElevgenScenario;
				SimulationManagerForMG manager = (SimulationManagerForMG)SimulationManager.simulationManagerInstance;
				play.Session.Wait(2f);
				// The translation as played: the seats taken, the user's track first, the luggage share on TakeLuggage
				// and in each passenger's error, the crew the static data counts, every exit a door track.
				EmergencyScenarioType played = manager.emergencyScenario;
				Assert.Equal((int)(first.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage / 100 * manager.airplane.GetSeatNumber()), manager.passengers.Length);
				Assert.Equal("User", played.DynamicData.PassengersTracks[0].Tag[0]);
				Assert.DoesNotContain(played.DynamicData.PassengersTracks, t => t.Error != ErrorType.NoError && t.Error != ErrorType.TakeLuggage);
				Assert.Equal(played.DynamicData.PassengersTracks.Select(t => t.Error), manager.passengers.Select(p => p.errorType));
				Assert.Equal(played.DynamicData.CrewTracks.Length, manager.crew.Length);
				Assert.Equal(manager.airplane.aircraftDefinitionType.FloorLevelExits.Length + manager.airplane.aircraftDefinitionType.OverwingExits.Length, played.DynamicData.AircraftTracks.DoorStatusTrack.Length);

				Assert.Equal("把你的行李\n留在飞机上", GameOver(play, GameOverManager.FatalErrorCause.KeepLuggage));
				Assert.NotNull(GameObject.Find("Image").GetComponent<Image>().sprite);
				Assert.True(PlayerPrefs.GetFloat("TotalAppUsage") > 0f);
				Assert.Equal("重新开始", GameObject.Find("NewEdit").transform.Find("Text").GetComponent<Text>().text);
				Assert.True(play.Session.Tap("Retry"));
				Assert.True(play.Until(() => play.Scene == "AirbusA320" && SimulationManager.simulationManagerInstance != manager));
				Assert.Same(first, ElevgenRandom.instance.currentElevgenScenario);

				play.Session.Wait(2f);
				Assert.Equal("已经成功完成疏散", GameOver(play, GameOverManager.FatalErrorCause.Success));
				Assert.Equal("Gold", PlayerPrefs.GetString("LV7BestScoreWings"));
				Assert.True(play.Session.Tap("NewEdit"));
				Assert.True(play.Until(() => play.Scene == "AirbusA320" && ElevgenRandom.instance && ElevgenRandom.instance.currentElevgenScenario != first));

				play.Session.Wait(2f);
				GameOver(play, GameOverManager.FatalErrorCause.BurstOnAisle);
				Assert.True(play.Session.Tap("ExitToMenu"));
				Assert.True(play.Until(() => play.Scene == "EG_Menu_Mobile"));
				Assert.False(ElevgenRandom.instance);
				// The menu opens on the random scenario's card.
				play.Session.Wait(0.5f);
				Assert.Equal("Radio_Active", GameObject.Find("GUI/Levels/PointsPanel/Point7").GetComponent<UnityEngine.UI.Image>().sprite.name);
			}
		}

		[Fact]
		public void RandomScenariosKeepTheGeneratorsRules() {
			using (var play = new Play()) {
				PlaceType lastPlace = PlaceType.None;
				bool? lastLeft = null;
				for (int i = 0; i < 200; i++) {
					ElevgenScenarioType scenario = new GameObject("ElevgenRandom", typeof(ElevgenRandom)).GetComponent<ElevgenRandom>().currentElevgenScenario;
					Func<ElevgenAircraftComponentType, ElevgenAircraftDamageType> damage = component => Damage(scenario, component);
					ElevgenPassengersAndCrewType people = scenario.ElevgenPassengersAndCrew;
					PlaceType place = scenario.ElevgenInitialData.ElevgenPlace;
					Assert.NotEqual(lastPlace, place);
					lastPlace = place;
					bool left = people.ElevgenUserSeatWidthPercentage < 50;
					Assert.NotEqual(lastLeft, left);
					lastLeft = left;
					Assert.False(damage(ElevgenAircraftComponentType.LeftEngine).ElevgenIsBroken || damage(ElevgenAircraftComponentType.RightEngine).ElevgenIsBroken);
					Assert.False(damage(ElevgenAircraftComponentType.LeftWing).ElevgenIsOnFire || damage(ElevgenAircraftComponentType.RightWing).ElevgenIsOnFire);
					ElevgenAircraftDamageType head = damage(ElevgenAircraftComponentType.Head), tail = damage(ElevgenAircraftComponentType.Tail);
					Assert.False(head.ElevgenIsOnFire && !head.ElevgenIsBroken && tail.ElevgenIsOnFire && !tail.ElevgenIsBroken);
					if (head.ElevgenIsBroken || head.ElevgenIsOnFire)
						Assert.InRange(people.ElevgenUserSeatLengthPercentage, 0, 60);
					// The exits the damages leave: head, each wing with its engine, the tail unless it burns intact.
					int exits = (head.ElevgenIsBroken || head.ElevgenIsOnFire ? 0 : 1) + (tail.ElevgenIsBroken || !tail.ElevgenIsOnFire ? 1 : 0)
						+ (damage(ElevgenAircraftComponentType.LeftWing).ElevgenIsBroken || damage(ElevgenAircraftComponentType.LeftEngine).ElevgenIsOnFire ? 0 : 1)
						+ (damage(ElevgenAircraftComponentType.RightWing).ElevgenIsBroken || damage(ElevgenAircraftComponentType.RightEngine).ElevgenIsOnFire ? 0 : 1);
					if (exits < 3) {
						Assert.InRange(people.ElevgenOccupiedSeatsPercentage, 10, 20);
						Assert.InRange(people.ElevgenTakeLuggagePercentage, 0, 10);
					}
					Assert.Equal(100 - people.ElevgenTakeLuggagePercentage, people.ElevgenNoErrorPercentage);
					Assert.Equal(place == PlaceType.River, scenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified);
				}
			}
		}

		[Fact]
		public void LevelEditorBuildsTheScenarioFromItsToggles() {
			using (var play = new Play()) {
				play.Session.Start("LevelEditor");
				Run(play, "wait 1", "tap PWildFieldToggle", "tap Next", "tap DHeadToggle");
				// A damaged head locks the tail on land.
				Assert.False(play.Session.Tap("DTailToggle"));
				Run(play, "tap FLeftEngineToggle", "tap Next");
				ElevgenEditorScenario edited = UnityEngine.Object.FindObjectOfType<ElevgenEditorScenario>();
				// Head and left wing lost: two usable exits, the fire comes from the wings.
				Assert.Equal(2, edited.usableExits);
				Assert.True(GameObject.Find("SFireAndSmokeFromWingsToHeadAndTailToggle").GetComponent<Toggle>().isOn);
				Assert.False(play.Session.Tap("SFireAndSmokeFromTailToHeadToggle"));
				Run(play, "tap Back");
				Assert.Equal(string.Empty, edited.currentFireAndSmokeDynamics);
				Run(play, "tap Next", "tap Next", "tap Next");
				// Too few exits for a full cabin or much luggage.
				Assert.False(play.Session.Tap("O2Toggle"));
				Run(play, "tap L1Toggle", "tap C1Toggle", "tap Next", "wait 1");
				Assert.True(play.Until(() => GameObject.Find("TouchToStartButton") != null));
				Assert.True(play.Session.Tap("ContinueToScene"));
				Assert.True(play.Until(() => play.Scene == "AirbusA320"));

				ElevgenScenarioType scenario = edited.currentElevgenScenario;
				Assert.Equal(PlaceType.WildField, scenario.ElevgenInitialData.ElevgenPlace);
				Assert.True(Damage(scenario, ElevgenAircraftComponentType.Head).ElevgenIsBroken);
				Assert.True(Damage(scenario, ElevgenAircraftComponentType.LeftEngine).ElevgenIsOnFire);
				Assert.Equal(55, scenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Pre);
				Assert.False(scenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified);
				Assert.InRange(scenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage, 31, 42);
				Assert.Equal(20, scenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage);
				Assert.Equal(10, scenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage);
				Assert.Equal(90, scenario.ElevgenPassengersAndCrew.ElevgenNoErrorPercentage);
				Assert.Equal(50, scenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage);

				// Played: the broken head's exits stay shut by wreckage, the burning left engine's by fire; half the crew.
				play.Session.Wait(2f);
				SimulationManagerForMG manager = (SimulationManagerForMG)SimulationManager.simulationManagerInstance;
				Func<string, Door> door = name => manager.doors.Single(d => d.name == name);
				Assert.True(door("1L").isNearDebris && door("1R").isNearDebris && !door("2L").isNearDebris);
				Assert.True(door("LeftOverwing1").isNearFire && !door("RightOverwing1").isNearFire);
				Assert.All(manager.emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack.Where(t => t.ExitName == "1L" || t.ExitName == "LeftOverwing2"), t => Assert.False(t.DoorStatusEvent[0].Openable));
				Assert.Equal(2, manager.crew.Length);
				GameOver(play, GameOverManager.FatalErrorCause.FallFromBrokenCabin);
				Assert.Equal("EDIT", GameObject.Find("NewEdit").transform.Find("Text").GetComponent<Text>().text);
				Assert.True(play.Session.Tap("NewEdit"));
				Assert.True(play.Until(() => play.Scene == "LevelEditor"));
				play.Session.Wait(1f);
				Assert.NotNull(GameObject.Find("PassengersAndCrewPanel"));
			}
		}

		[Fact]
		public void LevelEditorBackFromThePassengersCountsTheExitsOnce() {
			using (var play = new Play()) {
				play.Session.Start("LevelEditor");
				// No damage, fire from the head: three usable exits, enough for a full cabin, also after Back and Next.
				Run(play, "wait 1", "tap PWildFieldToggle", "tap Next", "tap Next", "tap Next", "tap Next", "tap Back", "tap Next");
				Assert.Equal(3, UnityEngine.Object.FindObjectOfType<ElevgenEditorScenario>().usableExits);
				Assert.True(play.Session.Tap("O2Toggle"));
			}
		}

		[Fact]
		public void ScenarioEditorSavesListsLoadsAndSimulatesTheFiles() {
			InScenarioEditor(play => {
				Run(play, "wait 1", "tap CreateNewScenario", "set NameInputField Ditching", "set PlaceDropdown River", "tap NextButton",
					"tap DTailToggle", "tap NextButton", "tap SmokeToggle", "set SRange2PreSlider 20", "set STimeInputField 45", "set WaterInputField 5", "tap NextButton",
					"set OccupiedSeatsPercentagePanel/Slider 10", "set TakeLuggagePercentagePanel/Slider 25", "tap NextButton");
				string file = Path.Combine(play.DataPath, "ELEVGENScenarios", "Ditching.xml");
				ElevgenScenarioType saved;
				using (var stream = File.OpenRead(file))
					saved = (ElevgenScenarioType)new XmlSerializer(typeof(ElevgenScenarioType)).Deserialize(stream);
				Assert.Equal(PlaceType.River, saved.ElevgenInitialData.ElevgenPlace);
				Assert.True(Damage(saved, ElevgenAircraftComponentType.Tail).ElevgenIsBroken);
				Assert.Equal(20, saved.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre);
				Assert.Equal(45, saved.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost);
				Assert.Null(saved.ElevgenDanger.ElevgenFireSource);
				Assert.Equal(5, saved.ElevgenDanger.ElevgenWaterTimeToReachMaxLevel);
				Assert.Equal(10, saved.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage);
				Assert.Equal(75, saved.ElevgenPassengersAndCrew.ElevgenNoErrorPercentage);

				// A second scenario with no name is written, as the editor says, to ".xml".
				Run(play, "tap BackButton", "tap BackButton", "tap BackButton", "tap BackButton", "tap BackButton", "tap CreateNewScenario",
					"tap NextButton", "tap NextButton", "tap NextButton", "tap NextButton");
				Assert.True(File.Exists(Path.Combine(play.DataPath, "ELEVGENScenarios", ".xml")));

				Run(play, "tap BackButton", "tap BackButton", "tap BackButton", "tap BackButton", "tap BackButton", "tap LoadButton");
				string[] names = Enumerable.Range(0, 2).Select(i => GameObject.Find("ScenarioButton" + i).transform.Find("NameText").GetComponent<Text>().text).ToArray();
				Assert.Contains(string.Empty, names);
				// The first file is chosen on opening; a tap on an entry chooses its file.
				string choose = "tap ScenarioButton" + Array.IndexOf(names, "Ditching");
				Run(play, choose == "tap ScenarioButton0" ? "wait 0" : choose, "tap EditButton");
				Assert.Equal("Ditching", GameObject.Find("NameInputField").GetComponent<InputField>().text);
				Run(play, "tap BackButton", "tap LoadButton", choose == "tap ScenarioButton0" ? "wait 0" : choose, "tap StartSimulation", "wait 1");
				Assert.Equal("AirbusA320", play.Scene);
				Assert.Equal("Ditching", UnityEngine.Object.FindObjectOfType<ElevgenUI>().currentElevgenScenario.ElevgenInitialData.ElevgenScenarioName);
				// The user who stays seated drowns once the cabin is flooded, after the file's 5 s.
				Assert.True(SimulationManager.simulationManagerInstance.evacuationIsOnWater);
				Assert.Equal("不要在座位上浪费时间\n快速抵达最近的可用出口", GameOverTip(play));
			});
		}

		[Fact]
		public void ScenarioNamedWithASlashIsSavedAndListedUnderItsName() {
			InScenarioEditor(play => {
				Run(play, "wait 1", "tap CreateNewScenario", "set NameInputField Doors 1/2", "tap NextButton", "tap NextButton", "tap NextButton", "tap NextButton");
				Assert.True(File.Exists(Path.Combine(play.DataPath, "ELEVGENScenarios", "Doors 1_2.xml")));
				Run(play, "tap BackButton", "tap BackButton", "tap BackButton", "tap BackButton", "tap BackButton", "tap LoadButton");
				Assert.Equal("Doors 1/2", GameObject.Find("ScenarioButton0").transform.Find("NameText").GetComponent<Text>().text);
			});
		}
	}
}
