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
			}
		}

		[Fact]
		public void ScenarioEditorSavesListsLoadsAndSimulatesTheFiles() {
			string previous = Directory.GetCurrentDirectory();
			using (var play = new Play()) {
				Directory.CreateDirectory(play.DataPath);
				Directory.SetCurrentDirectory(play.DataPath);
				try {
					play.Session.Start("ElevgenUI");
					Run(play, "wait 1", "tap CreateNewScenario", "set NameInputField Ditching", "set PlaceDropdown River", "tap NextButton",
						"tap DTailToggle", "tap NextButton", "tap SmokeToggle", "set SRange2PreSlider 20", "set STimeInputField 45", "set WaterInputField 90", "tap NextButton",
						"set OccupiedSeatsPercentagePanel/Slider 30", "set TakeLuggagePercentagePanel/Slider 25", "tap NextButton");
					string file = Path.Combine(play.DataPath, "ELEVGENScenarios", "Ditching.xml");
					ElevgenScenarioType saved;
					using (var stream = File.OpenRead(file))
						saved = (ElevgenScenarioType)new XmlSerializer(typeof(ElevgenScenarioType)).Deserialize(stream);
					Assert.Equal(PlaceType.River, saved.ElevgenInitialData.ElevgenPlace);
					Assert.True(Damage(saved, ElevgenAircraftComponentType.Tail).ElevgenIsBroken);
					Assert.Equal(20, saved.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre);
					Assert.Equal(45, saved.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost);
					Assert.Null(saved.ElevgenDanger.ElevgenFireSource);
					Assert.Equal(90, saved.ElevgenDanger.ElevgenWaterTimeToReachMaxLevel);
					Assert.Equal(30, saved.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage);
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
				} finally {
					Directory.SetCurrentDirectory(previous);
				}
			}
		}
	}
}
