using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>
		/// The random scenario's and the editors' A320 scene: the aircraft scene with SimulationManagerForMG, its cabin
		/// moved along so that it lies where the translation puts it (the front at MainGearDistanceFromFront), the section
		/// bottoms, the crew seats at the exits, the rafts' seats, the overwing exits as the levels have them with the
		/// wings' jump places and edges, the overhead bins, the wings' slides,
		/// the flood activator, the audio placeholders the translation fills, the life vests in the hands, and
		/// GameOverManager with the drowning effect and its retry and exit buttons.
		/// </summary>
		private static void BuildAirbusA320() {
			var manager = (SimulationManagerForMG)BuildAircraftScene(Schemas.AircraftModelType.AirbusA320, typeof(SimulationManagerForMG), null);
			Schemas.AircraftDefinitionType aircraft = LoadAircraft(Schemas.AircraftModelType.AirbusA320);
			Transform plane = GameObject.Find("PlaneAndPlaceholders").transform;
			Transform[] floorExits = aircraft.FloorLevelExits.Select(e => plane.Find(e.Name)).ToArray();
			float shift = (float)aircraft.MainGearDistanceFromFront - floorExits.Max(e => e.localPosition.z);
			foreach (Transform child in plane.Cast<Transform>().ToList())
				child.localPosition += new Vector3(0f, 0f, shift);
			OverwingExits(plane);
			float front = floorExits.Max(e => e.localPosition.z), rear = floorExits.Min(e => e.localPosition.z), halfWidth = (float)aircraft.CabinWidth / 2f;
			Make("HeadBottomLevel", plane).transform.localPosition = new Vector3(0f, 0f, front - exitGap);
			Make("TailBottomLevel", plane).transform.localPosition = new Vector3(0f, 0f, rear - exitGap);
			foreach (Transform exit in floorExits)
				Make("CSeat" + exit.name, plane).transform.position = exit.Find("CrewPlace").position;
			// On water each floor-level slide is a raft with seats, named by row and column as the slide reads them.
			foreach (Transform exit in floorExits) {
				Transform raftSeats = Make("Seats", exit.GetComponent<Slide>().slideGameObject.transform).transform;
				for (int i = 0; i < 48; i++) {
					BoxCollider raftSeat = Make((1 + i / 6).ToString("00") + "ABCDEF"[i % 6], raftSeats, true, typeof(BoxCollider)).GetComponent<BoxCollider>();
					raftSeat.transform.localPosition = new Vector3((i % 6 - 2.5f) * 0.2f, 1f, 0.1f + i / 6 * 0.06f);
					raftSeat.isTrigger = true;
				}
			}
			float wingZ = aircraft.OverwingExits.Average(e => plane.Find(e.DoorName).localPosition.z);
			WingJumpPlaces(plane);
			manager.wingColliders = WingColliders(plane);
			foreach (IGrouping<string, Transform> row in plane.Find("Seats").Cast<Transform>().GroupBy(seat => (seat.position.x < 0f ? "L " : "R ") + seat.name.Substring(seat.name.Length - 2))) {
				BoxCollider bin = Make("OverHeadBin_" + row.Key, plane, true, typeof(BoxCollider)).GetComponent<BoxCollider>();
				bin.transform.position = new Vector3(row.Average(seat => seat.position.x), 2f, row.First().position.z);
				bin.size = new Vector3(halfWidth - 0.5f, 0.4f, rowPitch);
				bin.isTrigger = true;
			}
			foreach (Schemas.OverwingExitType exit in aircraft.OverwingExits.GroupBy(e => e.SlideName).Select(g => g.First())) {
				Slide slide = Make(exit.SlideName, plane, true, typeof(AudioSource), typeof(Slide)).GetComponent<Slide>();
				slide.transform.localPosition = new Vector3((exit.Side == Schemas.SideType.Left ? -1f : 1f) * (halfWidth + 6f), -1f, wingZ - 2f);
				// Facing out of its side and running down off the wing, as the floor-level slides run.
				slide.transform.localRotation = Quaternion.Euler(0f, exit.Side == Schemas.SideType.Left ? -90f : 90f, 0f);
				slide.slideGameObject = Make("SlideModel", slide.transform, true, typeof(Animator), typeof(MeshRenderer), typeof(BoxCollider));
				slide.slideGameObject.transform.localRotation = Quaternion.Euler(-30f, 0f, 0f);
				slide.slideGameObject.GetComponent<BoxCollider>().enabled = false;
				Make("SlideCollider", slide.slideGameObject.transform, false);
			}
			BoxCollider water = Make("WaterActivator", plane, true, typeof(BoxCollider), typeof(WaterActivator)).GetComponent<BoxCollider>();
			water.transform.localPosition = new Vector3(0f, -1f, (front + rear) / 2f);
			water.size = new Vector3(2f * halfWidth + 2f, 0.5f, front - rear + 2f);
			water.isTrigger = true;

			Make("PublicAddressSystemEN", plane, true, typeof(AudioSource), typeof(MelmevelAudioSource));
			Transform sounds = Make("PassengerTriggeredAudioSources", plane).transform;
			Transform aisleSounds = Make("Aisles", sounds).transform, seatSounds = Make("SeatBlocks", sounds).transform;
			foreach (Transform aisle in plane.Find("Aisles"))
				Make("AisleSound" + aisle.name, aisleSounds, true, typeof(AudioSource), typeof(MelmevelAudioSource)).transform.position = aisle.position;
			foreach (Schemas.SeatRowSetType set in aircraft.SeatRowSets)
				foreach (string side in new[] { "L", "R" })
					Make("SeatSound" + set.FromRow + "To" + set.ToRow + side, seatSounds, true, typeof(AudioSource), typeof(MelmevelAudioSource));

			LifeVestProps();
			Make("DrownEffect", null, true, typeof(DrownEffect));
			GameOverManager gameOver = Make("GameOverManager", null, true, typeof(GameOverManager)).GetComponent<GameOverManager>();
			Transform buttons = Make("RetryOrExitButtons", GameObject.Find("MessageTextPanel").transform).transform;
			MakeButton("ExitToMenu", buttons, gameOver.ExitToMenu);
			MakeButton("Retry", buttons, gameOver.Retry);
			Make("Text", MakeButton("NewEdit", buttons, gameOver.NewEdit).transform, true, typeof(Text));
		}

		/// <summary>
		/// The level editor scene: the panels under the LevelEditor's canvas, in the editor's order, each with Next and
		/// Back; the toggles named as the editor reads them (P place, D damage, F fire, S dynamics, M map area, O, L, C
		/// passengers, luggage, crew), made from the scenario types; the loading panel with its touch-to-start button;
		/// the fade.
		/// </summary>
		private static void BuildLevelEditor() {
			MakeEditorBase();
			Make("Fade", null, true, typeof(Image), typeof(FadeInOut));
			GameObject canvas = Make("Canvas", null, true, typeof(LevelEditor));
			LevelEditor editor = canvas.GetComponent<LevelEditor>();
			editor.locationMenu = MakeEditorPanel("LocationPanel", canvas.transform, editor.Next, editor.Back);
			foreach (string place in new[] { "AirportRunway", "AirportOverrunArea", "WildField", "River" })
				MakeToggle("P" + place + "Toggle", editor.locationMenu.transform, editor.ChangePlaceToggle);
			editor.componentMenu = MakeEditorPanel("ComponentPanel", canvas.transform, editor.Next, editor.Back);
			foreach (string component in Enum.GetNames(typeof(Schemas.ElevgenAircraftComponentType))) {
				if (!component.EndsWith("Engine"))
					MakeToggle("D" + component + "Toggle", editor.componentMenu.transform, editor.ChangeDamageToggle);
				if (!component.EndsWith("Wing"))
					MakeToggle("F" + component + "Toggle", editor.componentMenu.transform, editor.ChangeComponentFireToggle);
			}
			editor.dangerMenu = MakeEditorPanel("DangerPanel", canvas.transform, editor.Next, editor.Back);
			foreach (string dynamics in new[] { "FireAndSmokeFromHeadToTail", "FireAndSmokeFromTailToHead", "FireAndSmokeFromWingsToHeadAndTail", "SmokeFromHeadToTail", "SmokeFromTailToHead", "None" })
				MakeToggle("S" + dynamics + "Toggle", editor.dangerMenu.transform, editor.ChangeFireSmokeDynamicsToggle);
			editor.userLocationMenu = MakeEditorPanel("UserLocationPanel", canvas.transform, editor.Next, editor.Back);
			for (int i = 0; i < 6; i++)
				MakeToggle("M" + i + "Toggle", editor.userLocationMenu.transform, editor.ChangeMapPlaceToggle);
			editor.passengersMenu = MakeEditorPanel("PassengersAndCrewPanel", canvas.transform, editor.Next, editor.Back);
			for (int i = 0; i < 3; i++) {
				MakeToggle("O" + i + "Toggle", editor.passengersMenu.transform, editor.ChangeOtherPassengersToggle);
				MakeToggle("L" + i + "Toggle", editor.passengersMenu.transform, editor.ChangeLuggageToggle);
				MakeToggle("C" + i + "Toggle", editor.passengersMenu.transform, editor.ChangeCrewToggle);
			}
			editor.loadingMenu = MakeMobileMenuPanel("LoadingPanel", canvas.transform);
			Make("LoadingText", editor.loadingMenu.transform, true, typeof(Text));
			MakeButton("TouchToStartButton", editor.loadingMenu.transform, editor.ContinueToScene);
		}

		/// <summary>
		/// The scenario editor scene: the ElevgenUI object (kept into the simulation) and the canvas of its panels, which
		/// the buttons open in turn: new or load, initial data, damage, danger, passengers and crew, simulate (which saves),
		/// and the load list of the saved files with its entry template.
		/// </summary>
		private static void BuildElevgenUI() {
			MakeEditorBase();
			ElevgenUI ui = Make("ElevgenUI", null, true, typeof(ElevgenUI)).GetComponent<ElevgenUI>();
			Transform canvas = Make("Canvas").transform;
			MobileMenu newOrLoad = MakeMobileMenuPanel("NewOrLoadPanel", canvas);
			MobileMenu initialData = MakeMobileMenuPanel("InitialDataPanel", canvas);
			MobileMenu damage = MakeMobileMenuPanel("DamagePanel", canvas);
			MobileMenu danger = MakeMobileMenuPanel("DangerPanel", canvas);
			MobileMenu passengersAndCrew = MakeMobileMenuPanel("PassengersAndCrewPanel", canvas);
			MobileMenu simulate = MakeMobileMenuPanel("SimulatePanel", canvas);
			MobileMenu load = MakeMobileMenuPanel("LoadPanel", canvas);
			ui.createOrNewMenu = newOrLoad;
			ui.initialDataMenu = initialData;

			MakeButton("NewButton", newOrLoad.transform, ui.CreateNewScenario);
			MakeButton("LoadButton", newOrLoad.transform, () => ui.ShowMenu(load));

			Make("NameInputField", initialData.transform, true, typeof(InputField));
			Make("DescriptionInputField", initialData.transform, true, typeof(InputField));
			Dropdown place = Make("PlaceDropdown", initialData.transform, true, typeof(Dropdown)).GetComponent<Dropdown>();
			place.captionText = Make("Label", place.transform, true, typeof(Text)).GetComponent<Text>();
			MakeNextAndBack(ui, initialData, damage, newOrLoad);

			foreach (string component in Enum.GetNames(typeof(Schemas.ElevgenAircraftComponentType)))
				MakeToggle("D" + component + "Toggle", damage.transform, ui.ChangeDamageToggle);
			MakeNextAndBack(ui, damage, danger, initialData);

			foreach (string component in Enum.GetNames(typeof(Schemas.ElevgenAircraftComponentType)))
				MakeToggle("F" + component + "Toggle", danger.transform, ui.ChangeComponentFireToggle);
			Make("WaterInputField", danger.transform, true, typeof(InputField));
			foreach (string prefix in new[] { "F", "S" }) {
				MakeToggle(prefix == "F" ? "FireToggle" : "SmokeToggle", danger.transform, ui.ChangeFireSmokeToggle);
				Make(prefix + "CoverPanel", danger.transform, true, typeof(Image));
				foreach (string range in new[] { "Range1Pre", "Range2Pre", "Range1Post", "Range2Post" })
					MakeSlider(prefix + range + "Slider", Make(prefix + range + "Panel", danger.transform).transform, ui.ChangeFireAndSmokeSlider);
				Make(prefix + "TimeInputField", danger.transform, true, typeof(InputField));
			}
			MakeNextAndBack(ui, danger, passengersAndCrew, damage);

			foreach (string share in new[] { "UserSeatLength", "UserSeatWidth", "OccupiedSeats", "TakeLuggage", "InjuredCrew" })
				MakeSlider("Slider", Make(share + "PercentagePanel", passengersAndCrew.transform).transform, ui.ChangePassenderAndCrewSlider);
			MakeNextAndBack(ui, passengersAndCrew, simulate, danger);

			MakeButton("SimulateButton", simulate.transform, ui.StartSimulation);
			MakeButton("BackButton", simulate.transform, () => ui.ShowMenu(passengersAndCrew));

			Make("ScenariosContent", load.transform, true, typeof(RectTransform));
			Button entry = MakeButton("ScenarioEntryPanelTemplate", load.transform, ui.ChangeExistingScenarioSelection);
			Make("NameText", entry.transform, true, typeof(Text));
			Make("DescriptionText", entry.transform, true, typeof(Text));
			MakeButton("SimulateButton", load.transform, ui.StartSimulation);
			MakeButton("EditButton", load.transform, () => ui.ShowMenu(initialData));
			MakeButton("BackButton", load.transform, () => ui.ShowMenu(newOrLoad));
		}

		/// <summary>The editors' event system: the toggles' handlers read the one clicked.</summary>
		private static void MakeEditorBase() {
			Make("EventSystem", null, true, typeof(EventSystem));
		}

		/// <summary>A closed level editor panel with its Next and Back buttons.</summary>
		private static MobileMenu MakeEditorPanel(string name, Transform parent, UnityAction next, UnityAction back) {
			MobileMenu panel = MakeMobileMenuPanel(name, parent);
			MakeButton("NextButton", panel.transform, next);
			MakeButton("BackButton", panel.transform, back);
			return panel;
		}

		/// <summary>The scenario editor panel's Next and Back buttons, which open the panels after and before it.</summary>
		private static void MakeNextAndBack(ElevgenUI ui, MobileMenu panel, MobileMenu next, MobileMenu back) {
			MakeButton("NextButton", panel.transform, () => ui.ShowMenu(next));
			MakeButton("BackButton", panel.transform, () => ui.ShowMenu(back));
		}

		/// <summary>A toggle under parent whose change calls the handler.</summary>
		private static void MakeToggle(string name, Transform parent, UnityAction<bool> handler) {
			Make(name, parent, true, typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddListener(handler);
		}

		/// <summary>A 0–100 slider under its panel, beside the panel's value text, whose change calls the handler.</summary>
		private static void MakeSlider(string name, Transform panel, UnityAction<float> handler) {
			Make(name, panel, true, typeof(Slider)).GetComponent<Slider>().onValueChanged.AddListener(handler);
			Make("ValueText", panel, true, typeof(Text));
		}
	}
}
