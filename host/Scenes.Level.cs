using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Schemas;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>A level scene's simulation manager type and the scenario it loads (its inspector field scenarioName).</summary>
		public sealed class LevelSetup {
			public readonly Type managerType;
			public readonly string scenarioName;

			public LevelSetup(Type managerType, string scenarioName) {
				this.managerType = managerType;
				this.scenarioName = scenarioName;
			}
		}

		/// <summary>Row pitch and the gap a floor-level exit leaves between two rows, in metres.</summary>
		private const float rowPitch = 0.9f, exitGap = 1.6f, cabinFront = 26f;

		/// <summary>The level scenes; Scenes.Levels.cs adds the other levels through AddLevels.</summary>
		private static Dictionary<string, LevelSetup> Levels() {
			var levels = new Dictionary<string, LevelSetup> {
				{ "EG01_Overrun_777", new LevelSetup(typeof(SMFor777OverrunEG5), "EG01_Overrun_777") },
			};
			AddLevels(levels);
			return levels;
		}

		static partial void AddLevels(Dictionary<string, LevelSetup> levels);

		/// <summary>The objects only one level's script finds by name; each level's extras live with its setup.</summary>
		static partial void BuildLevelExtras(string scene, SimulationManager manager);

		/// <summary>A level scene, generated from its scenario and aircraft definition; empty for a level not set up.</summary>
		private static void BuildLevel(string scene) {
			if (!Levels().TryGetValue(scene, out LevelSetup setup))
				return;
			EmergencyScenarioType scenario = LoadScenario(setup.scenarioName);
			SimulationManager manager = BuildAircraftScene(scenario.StaticData.MandatoryData.AircraftModel, setup.managerType, setup.scenarioName, scenario);
			if (scene == "EG01_Overrun_777")
				BuildOverrunExtras((SMFor777OverrunEG5)manager);
			BuildLevelExtras(scene, manager);
		}

		/// <summary>The scenario XML a level loads, read as SimulationManager reads it.</summary>
		public static EmergencyScenarioType LoadScenario(string scenarioName) {
			string file = Path.Combine(StandInPlayer.ResourcesPath, "XML", "Scenarios", scenarioName + ".xml");
			using (var reader = new StringReader(File.ReadAllText(file))) {
				return (EmergencyScenarioType)new XmlSerializer(typeof(EmergencyScenarioType)).Deserialize(reader);
			}
		}

		/// <summary>The seat of the scenario's user track (Tag "User"), or null.</summary>
		private static SeatType UserSeat(EmergencyScenarioType scenario) {
			return scenario.DynamicData.PassengersTracks.FirstOrDefault(t => t.Tag != null && t.Tag.Contains("User"))?.InitialSeat;
		}

		/// <summary>The aircraft definition Airplane reads for the model.</summary>
		public static AircraftDefinitionType LoadAircraft(AircraftModelType model) {
			string file = Path.Combine(StandInPlayer.ResourcesPath, "XML", "AircraftDefinitions", model + ".xml");
			using (var reader = new StringReader(File.ReadAllText(file))) {
				return (AircraftDefinitionType)new XmlSerializer(typeof(AircraftDefinitionType)).Deserialize(reader);
			}
		}

		/// <summary>
		/// A scene for any aircraft model and manager type: BehaviorManager, "Logger" (EvacGameLogger), the plane with its
		/// seats, exits, aisles and cabin placeholders, the user and the passenger and crew templates, the effect
		/// templates, the terrain, the cameras, the UI root "Canvas" with the pause objects, and the object
		/// "SimulationManager" with the manager (and, for an evacuation-game manager, its EvacGameErrorManager).
		/// The scenario, when given (a level's; the random scenario is made at run time), adds the user's luggage
		/// on the shelf and its audio placeholders. Returns the manager, its inspector fields set.
		/// </summary>
		public static SimulationManager BuildAircraftScene(AircraftModelType model, Type managerType, string scenarioName, EmergencyScenarioType scenario = null) {
			AircraftDefinitionType aircraft = LoadAircraft(model);
			// The controller asset's states that aren't named after the parameter leading to them, and where the
			// steps a side step leads to (PlaceholderAnimatorController) go on to.
			StandInPlayer.AnimatorStates["Brace"] = "KeepBracePosition";
			foreach (string side in new[] { "Left", "Right" })
				foreach (string facing in new[] { "Front", "Back" }) {
					StandInPlayer.AnimatorStates["StepOn" + side + "Aisle" + facing + "Facing"] = "Idle";
					StandInPlayer.AnimatorStates["StepOn" + side + "SeatBlock" + facing + "Facing"] = "IdleOnSeatBlockStill";
				}
			StandInPlayer.AnimatorStates["StartDeploy"] = "SlideFullyDeployed";
			StandInPlayer.AnimatorStates["BentDown"] = "WalkBentDown";
			Make("BehaviorManager", null, true, typeof(BehaviorManager));
			Make("Logger", null, true, typeof(EvacGameLogger));
			Transform plane = Make("PlaneAndPlaceholders").transform;
			BuildCabin(aircraft, plane);
			Transform characters = Make("Characters").transform;
			GameObject user = BuildUser(characters);
			Camera userCamera = user.GetComponentInChildren<Camera>();
			BuildTemplates(characters);
			// People are moved by their scripts and agents, not by physics.
			foreach (Rigidbody body in characters.GetComponentsInChildren<Rigidbody>())
				body.isKinematic = true;
			foreach (CapsuleCollider capsule in characters.GetComponentsInChildren<CapsuleCollider>()) {
				capsule.center = new Vector3(0f, 1f, 0f);
				// The agent's and obstacle's radius the behaviours give back (0.2): a person seated across the aisle stays
				// clear of the rays (0.65 m from the aisle seat) a neighbour casts before stepping onto the aisle.
				capsule.radius = 0.2f;
			}
			BuildTerrain(aircraft);
			if (scenario != null) {
				// The user's own luggage on the shelf over their seat.
				SeatType userSeat = UserSeat(scenario);
				if (userSeat != null)
					Make("LuggageOnShelf", plane).transform.position = GameObject.Find(userSeat.Column + userSeat.Row.ToString("00")).transform.position + new Vector3(0f, 2f, 0f);
				foreach (AudioTrackType track in scenario.DynamicData.AudioTracks) {
					if (GameObject.Find(track.Source.PlaceholderName) == null)
						Make(track.Source.PlaceholderName, plane, true, typeof(AudioSource), typeof(MelmevelAudioSource));
				}
			}
			Make("2DSoundEvent", null, true, typeof(AudioSource));
			Make("FrontDoorCamera", null, true, typeof(Camera));
			// The top view looks down on the aircraft: its local up is the cabin's length.
			Transform topCamera = Make("TopCamera", null, true, typeof(Camera)).transform;
			topCamera.position = new Vector3(0f, 40f, 0f);
			topCamera.rotation = Quaternion.Euler(90f, 0f, 0f);
			Make("DoubleCameraManager", null, true, typeof(DoubleCameraManager));
			BuildLevelCanvas();

			GameObject managerObject = Make("SimulationManager", null, false);
			SimulationManager manager = (SimulationManager)managerObject.AddComponent(managerType);
			manager.scenarioName = scenarioName;
			manager.userCamera = userCamera;
			manager.noAnimDistance = 4f;
			Transform passengerTemplates = characters.Find("PassengerTemplates");
			manager.passengerModels = Enumerable.Range(0, passengerTemplates.childCount).Select(i => passengerTemplates.GetChild(i).gameObject).ToArray();
			manager.passengerModelExpectedFrequencies = manager.passengerModels.Select(m => 100f / passengerTemplates.childCount).ToArray();
			Transform crewTemplates = characters.Find("CrewTemplates");
			manager.crewModels = Enumerable.Range(0, crewTemplates.childCount).Select(i => crewTemplates.GetChild(i).gameObject).ToArray();
			if (manager is SimulationManagerForEvacGame evacManager) {
				evacManager.gameOverManager = managerObject.AddComponent<EvacGameErrorManager>();
				managerObject.AddComponent<AudioSource>();
				evacManager.userLeftCamera = userCamera;
				evacManager.userRightCamera = userCamera;
			}
			managerObject.SetActive(true);
			return manager;
		}

		/// <summary>
		/// Where the exits stand along the cabin: the floor-level exits by their number (1 in front of the first row,
		/// the last behind the last row, the others spread between the rows), the overwing exits at their row.
		/// Returns the exit groups' names ("1", "2", …, "Wing") with the row each stands after (0 for the front).
		/// </summary>
		private static List<KeyValuePair<string, int>> ExitGroups(AircraftDefinitionType aircraft, int rows) {
			var groups = new List<KeyValuePair<string, int>>();
			List<int> numbers = (aircraft.FloorLevelExits ?? new FloorLevelExitType[0]).Select(e => int.Parse(new string(e.Name.TakeWhile(char.IsDigit).ToArray()))).Distinct().OrderBy(n => n).ToList();
			for (int i = 0; i < numbers.Count; i++)
				groups.Add(new KeyValuePair<string, int>(numbers[i].ToString(), numbers.Count == 1 ? 0 : i * rows / (numbers.Count - 1)));
			if (aircraft.OverwingExits != null && aircraft.OverwingExits.Length > 0)
				groups.Add(new KeyValuePair<string, int>("Wing", aircraft.OverwingExits.Min(e => e.Row)));
			return groups.OrderBy(g => g.Value).ToList();
		}

		/// <summary>The z of a row (rows run backwards from the front), leaving a gap at each floor-level exit group between rows.</summary>
		private static float RowZ(List<KeyValuePair<string, int>> groups, int row) {
			return cabinFront - rowPitch * row - exitGap * groups.Count(g => g.Key != "Wing" && g.Value > 0 && g.Value < row);
		}

		/// <summary>The z of an exit group: in its gap, or a pitch before the first row, or behind the last.</summary>
		private static float ExitZ(List<KeyValuePair<string, int>> groups, int afterRow) {
			return RowZ(groups, afterRow) - (afterRow == 0 ? 0f : rowPitch / 2f + exitGap / 2f) + (afterRow == 0 ? rowPitch : 0f);
		}

		/// <summary>The seats, exits, aisles and cabin placeholders, placed from the aircraft definition.</summary>
		private static void BuildCabin(AircraftDefinitionType aircraft, Transform plane) {
			int rows = aircraft.SeatRowSets.Max(s => s.ToRow);
			List<KeyValuePair<string, int>> groups = ExitGroups(aircraft, rows);
			float halfWidth = (float)aircraft.CabinWidth / 2f;
			bool twoAisles = aircraft.SeatRowSets.Any(s => s.SeatRowConfiguration.CentralSeatBlock != null && s.SeatRowConfiguration.CentralSeatBlock.Length > 0);
			float aisleX = twoAisles ? halfWidth / 3f : 0f;

			Transform seats = Make("Seats", plane).transform;
			foreach (SeatRowSetType set in aircraft.SeatRowSets) {
				SeatIdentifiersType[][] blocks = { set.SeatRowConfiguration.LeftSeatBlock, set.SeatRowConfiguration.CentralSeatBlock, set.SeatRowConfiguration.RightSeatBlock };
				for (int row = set.FromRow; row <= set.ToRow; row++) {
					float z = RowZ(groups, row);
					for (int b = 0; b < 3; b++) {
						SeatIdentifiersType[] block = blocks[b] ?? new SeatIdentifiersType[0];
						// Left block from the wall to the left aisle, central between the aisles, right from the right aisle to the wall.
						float from = b == 0 ? -halfWidth + 0.3f : b == 1 ? -aisleX + 0.45f : aisleX + 0.45f;
						float to = b == 0 ? -aisleX - 0.45f : b == 1 ? aisleX - 0.45f : halfWidth - 0.3f;
						for (int k = 0; k < block.Length; k++) {
							string name = (block[k].PlaceHolderPrefix ?? block[k].SeatColumn.ToString()) + row.ToString("00");
							float x = block.Length == 1 ? (from + to) / 2f : from + (to - from) * k / (block.Length - 1);
							GameObject seat = Make(name, seats, true, typeof(LODGroup));
							seat.transform.localPosition = new Vector3(x, 0f, z);
						}
					}
				}
			}

			foreach (FloorLevelExitType exit in aircraft.FloorLevelExits ?? new FloorLevelExitType[0]) {
				float z = ExitZ(groups, groups.First(g => exit.Name.StartsWith(g.Key)).Value);
				BuildExit(exit.Name, plane, exit.Side, new Vector3(exit.Side == SideType.Left ? -halfWidth : halfWidth, 0f, z), true, exit.IsOnWings);
			}
			foreach (OverwingExitType exit in aircraft.OverwingExits ?? new OverwingExitType[0]) {
				float z = RowZ(groups, exit.Row);
				BuildExit(exit.DoorName, plane, exit.Side, new Vector3(exit.Side == SideType.Left ? -halfWidth : halfWidth, 0f, z), false, true);
			}

			// The aisles: a full-width one across each floor-level exit group, one along the aisle beside the
			// overwing exits' rows, and between two groups one along each aisle.
			Transform aisles = Make("Aisles", plane).transform;
			int[] wingRows = (aircraft.OverwingExits ?? new OverwingExitType[0]).Select(e => e.Row).ToArray();
			Func<KeyValuePair<string, int>, Vector2> span = g => g.Key == "Wing"
				? new Vector2(RowZ(groups, wingRows.Min()) + rowPitch / 2f, RowZ(groups, wingRows.Max()) - rowPitch / 2f)
				: new Vector2(ExitZ(groups, g.Value) + exitGap / 2f, ExitZ(groups, g.Value) - exitGap / 2f);
			for (int i = 0; i < groups.Count; i++) {
				Vector2 here = span(groups[i]);
				if (groups[i].Key == "Wing")
					BuildAisles("WingDoors", aisles, twoAisles, aisleX, here.x, here.y);
				else
					BuildAisle("Doors" + groups[i].Key, aisles, Aisle.AislePosition.FullWidth, new Vector3(0f, 1f, (here.x + here.y) / 2f), new Vector3(2f * halfWidth, 2f, exitGap));
				if (i + 1 < groups.Count) {
					string other = groups[i].Key == "Wing" ? groups[i + 1].Key : groups[i].Key;
					bool wing = groups[i].Key == "Wing" || groups[i + 1].Key == "Wing";
					BuildAisles(wing ? "WingsTo" + other : "From" + groups[i].Key + "To" + groups[i + 1].Key, aisles, twoAisles, aisleX, here.y, span(groups[i + 1]).x);
				}
			}
			// Overwing exits with rows behind them and no exit group there (the ERJ145's): the stretch from them to the
			// back of the last row, named as the way to the next group.
			if (groups[groups.Count - 1].Key == "Wing" && wingRows.Max() < rows)
				BuildAisles("WingsTo" + groups.Count, aisles, twoAisles, aisleX, span(groups[groups.Count - 1]).y, RowZ(groups, rows) - rowPitch / 2f);

			Make("AircraftFront", plane).transform.localPosition = new Vector3(0f, 1f, cabinFront + 5f);
			Make("StepCube", plane);
			Make("AisleRespawnPlace", plane).transform.localPosition = new Vector3(-aisleX, 0f, RowZ(groups, rows / 2));
		}

		/// <summary>A stretch along the aisles from one z to another: "Name" in a single aisle, "NameL" and "NameR" in two.</summary>
		private static void BuildAisles(string name, Transform parent, bool twoAisles, float aisleX, float fromZ, float toZ) {
			var center = new Vector3(0f, 1f, (fromZ + toZ) / 2f);
			var size = new Vector3(0.9f, 2f, Mathf.Abs(fromZ - toZ));
			if (twoAisles) {
				BuildAisle(name + "L", parent, Aisle.AislePosition.Left, center - new Vector3(aisleX, 0f, 0f), size);
				BuildAisle(name + "R", parent, Aisle.AislePosition.Right, center + new Vector3(aisleX, 0f, 0f), size);
			} else {
				BuildAisle(name, parent, Aisle.AislePosition.Center, center, size);
			}
		}

		/// <summary>An aisle stretch: a trigger box with its Aisle name and position (a name Aisle doesn't know is left out).</summary>
		private static void BuildAisle(string name, Transform parent, Aisle.AislePosition position, Vector3 center, Vector3 size) {
			if (!Enum.TryParse(name, out Aisle.AisleName aisleName))
				return;
			GameObject go = Make(name, parent, true, typeof(BoxCollider), typeof(Aisle));
			go.transform.localPosition = center;
			BoxCollider box = go.GetComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			Aisle aisle = go.GetComponent<Aisle>();
			aisle.aisleName = aisleName;
			aisle.aislePosition = position;
		}

		/// <summary>
		/// An exit facing out of its side: Door (and Slide, with its slide model) with the door model and hand
		/// target, and the places the behaviours and the error manager find under it.
		/// </summary>
		private static void BuildExit(string name, Transform plane, SideType side, Vector3 position, bool floorLevel, bool onWings) {
			float outward = side == SideType.Left ? -1f : 1f;
			GameObject exit = Make(name, plane, true, typeof(AudioSource), typeof(Door), typeof(Slide), typeof(JumpPlace));
			exit.transform.localPosition = position;
			exit.transform.localRotation = Quaternion.Euler(0f, 90f * outward, 0f);
			Door door = exit.GetComponent<Door>();
			door.doorModel = Make("DoorModel", exit.transform, true, typeof(Animator));
			door.handTarget = Make("HandTarget", exit.transform).transform;
			door.isFloorLevel = floorLevel;
			door.isOnWings = onWings;
			// The slide runs outwards and down from the sill to the ground.
			GameObject slide = Make("SlideModel", exit.transform, true, typeof(Animator), typeof(MeshRenderer), typeof(BoxCollider));
			slide.transform.localPosition = new Vector3(0f, -2.5f, 3f);
			slide.transform.localRotation = Quaternion.Euler(-30f, 0f, 0f);
			slide.transform.localScale = new Vector3(1.5f, 0.3f, 6f);
			slide.GetComponent<BoxCollider>().enabled = false;
			Make("SlideCollider", slide.transform, false);
			exit.GetComponent<Slide>().slideGameObject = slide;
			// Local z points out of the cabin: inside places at negative z, outside ones at positive z.
			Place("InsideRespawnPlace", exit.transform, new Vector3(0f, 0f, -1.5f), 180f);
			Place("AislePlace", exit.transform, new Vector3(0f, 0f, -1f), 180f);
			Place("OutsideRespawnPlace", exit.transform, new Vector3(0f, -5f, 9f), 0f);
			Place("SafePlace", exit.transform, new Vector3(0f, -5f, 30f), 0f);
			Place("SlidePlace", exit.transform, new Vector3(0f, 0f, 0.5f), 0f);
			Place("JumpPlace", exit.transform, new Vector3(0f, 0f, 0.5f), 0f);
			Transform crewPlace = Place("CrewPlace", exit.transform, new Vector3(side == SideType.Left ? 0.8f : -0.8f, 0f, -0.6f), 180f);
			Place("CrewHandle", crewPlace, new Vector3(0f, 1.2f, 0.4f), 0f);
		}

		/// <summary>An empty placeholder at a local position and yaw.</summary>
		private static Transform Place(string name, Transform parent, Vector3 position, float yaw) {
			Transform place = Make(name, parent).transform;
			place.localPosition = position;
			place.localRotation = Quaternion.Euler(0f, yaw, 0f);
			return place;
		}

		/// <summary>The body bones the scripts find by path on a person, with the camera on the user's neck.</summary>
		private static void BuildBones(GameObject person, Camera camera) {
			Transform spine2 = person.transform;
			foreach (string bone in new[] { "Bip001 Pelvis", "Bip001 Spine", "Bip001 Spine1", "Bip001 Spine2" })
				spine2 = Place(bone, spine2, new Vector3(0f, spine2 == person.transform ? 1f : 0.15f, 0f), 0f);
			Transform neck = Place("Bip001 Neck", spine2, new Vector3(0f, 0.3f, 0f), 0f);
			Place("Bip001 Head", neck, new Vector3(0f, 0.1f, 0f), 0f);
			Transform cameraPlace = Place("CameraPlaceHolder", neck, new Vector3(0f, 0.15f, 0.1f), 0f);
			Place("MaskPlaceholder", neck, new Vector3(0f, 0.1f, 0.15f), 0f);
			Transform hand = spine2;
			foreach (string bone in new[] { "Bip001 R Clavicle", "Bip001 R UpperArm", "Bip001 R Forearm", "Bip001 R Hand" })
				hand = Place(bone, hand, new Vector3(0.15f, 0f, 0f), 0f);
			Make("LuggageHorizontal", hand, false, typeof(BoxCollider)).GetComponent<BoxCollider>().enabled = false;
			Place("HandMaskPlaceholder", hand, Vector3.zero, 0f);
			Make("LifeVest", spine2, false, typeof(SkinnedMeshRenderer));
			if (camera != null)
				camera.transform.SetParent(cameraPlace, false);
		}

		/// <summary>The components every person carries (the behaviours add their own).</summary>
		private static readonly Type[] personComponents = { typeof(Animator), typeof(AudioSource), typeof(NavMeshAgent), typeof(NavMeshObstacle), typeof(CapsuleCollider), typeof(Rigidbody), typeof(LODGroup), typeof(PlaceholderAnimatorController) };

		/// <summary>"MaleUser", tagged Player, with its controls, the bones the scripts find and the user camera.</summary>
		private static GameObject BuildUser(Transform characters) {
			GameObject user = Make("MaleUser", characters, true, personComponents.Concat(new[] { typeof(EvacGameUserControlsNew) }).ToArray());
			user.tag = "Player";
			user.GetComponent<UserControls>().enabled = false;
			Camera camera = Make("UserCamera", null, true, typeof(Camera), typeof(AudioListener), typeof(ShakeCamera)).GetComponent<Camera>();
			BuildBones(user, camera);
			return user;
		}

		/// <summary>
		/// The passenger templates (male, female, child, each with its personalisation manager, the garment
		/// variants, heads and hair it picks from) and the crew templates (male and female), under "Characters".
		/// </summary>
		private static void BuildTemplates(Transform characters) {
			Transform passengers = Make("PassengerTemplates", characters).transform;
			foreach (string kind in new[] { "Male", "Female", "Child" }) {
				GameObject template = Make("Passenger" + kind, passengers, true, personComponents.Concat(new[] { typeof(HighPassengerPersonalizationManager) }).ToArray());
				// On the people's layer, where the user's rays look for the person ahead (to push or warn).
				template.layer = LayerMask.NameToLayer("Person");
				BuildBones(template, null);
				var looks = template.GetComponent<HighPassengerPersonalizationManager>();
				looks.female = kind == "Female";
				looks.child = kind == "Child";
				looks.hurtTextures = new[] { new Texture2D() };
				looks.variants = Enumerable.Range(0, 2).Select(v => new HighPassengerPersonalizationManager.CharacterVariant {
					up = Garment("Up" + v, template.transform), mid = Garment("Mid" + v, template.transform), down = Garment("Down" + v, template.transform),
					outfits = new[] { new Texture2D() },
				}).ToArray();
				looks.head = new[] { Garment("HEAD0", template.transform), Garment("HEAD1", template.transform) };
				looks.hair = new[] { Garment("Hair0", template.transform) };
				looks.headTextures = new[] { new Texture2D() };
				looks.hairTextures = new[] { new Texture2D() };
			}
			Transform crew = Make("CrewTemplates", characters).transform;
			foreach (bool female in new[] { false, true }) {
				GameObject template = Make(female ? "CrewFemale" : "CrewMale", crew, true, personComponents.Concat(new[] { typeof(CrewPersonalizationManager) }).ToArray());
				BuildBones(template, null);
				Garment("Body", template.transform);
				var looks = template.GetComponent<CrewPersonalizationManager>();
				looks.female = female;
				looks.hair = new[] { Garment("Hair0", template.transform), Garment("Hair1", template.transform) };
				looks.skinTextures = new[] { new Texture2D() };
				looks.hairTextures = new[] { new Texture2D() };
			}
		}

		/// <summary>A garment, head or hair mesh placeholder (one material: the second-material recolouring is skipped).</summary>
		private static Transform Garment(string name, Transform parent) {
			GameObject go = Make(name, parent, true, typeof(SkinnedMeshRenderer));
			SkinnedMeshRenderer renderer = go.GetComponent<SkinnedMeshRenderer>();
			renderer.sharedMesh = new Mesh();
			return go.transform;
		}

		/// <summary>
		/// The ground that moves under the plane ("TerrainAttachedObjects"), with the water, smoke and fire source
		/// templates, the safe areas a little away from the plane on both sides and the unsafe areas close beside it.
		/// </summary>
		private static Transform BuildTerrain(AircraftDefinitionType aircraft) {
			Transform terrain = Make("TerrainAttachedObjects").transform;
			Make("GroundPlane", terrain);
			Transform effects = Make("Effects", terrain).transform;
			Transform waters = Make("WaterTemplates", effects).transform;
			foreach (WaterKindType kind in Enum.GetValues(typeof(WaterKindType)))
				Make("Water_" + kind, waters, true, typeof(WaterSource), typeof(BoxCollider));
			foreach (SmokeKindType kind in Enum.GetValues(typeof(SmokeKindType)))
				Make("Smoke_" + kind, effects, true, typeof(SmokeSource), typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
			Make("FireSourceTemplate", effects, true, typeof(FireSource), typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
			// The smoke and fire templates, and their copies until the scenario places them, wait under the ground out of
			// everyone's reach.
			foreach (Transform template in effects.Cast<Transform>().Where(t => t.GetComponent<SmokeSource>() || t.GetComponent<FireSource>()))
				template.localPosition = new Vector3(0f, -100f, 0f);
			float length = (float)aircraft.CabinLength, wall = (float)aircraft.CabinWidth / 2f, side = wall + 30f;
			Transform safe = Make("SafeAreas", terrain).transform;
			Transform walkTo = Make("SafePlacesOnLand", terrain).transform;
			Transform unsafeAreas = Make("UnsafeAreas", terrain).transform;
			foreach (float x in new[] { -side, side }) {
				Area("SafeArea" + (x < 0 ? "L" : "R"), safe, new Vector3(x, 0f, 0f), new Vector3(20f, 4f, length * 2f));
				// Where the passengers walk to: a unit box scaled to the place, its collider off until they come.
				GameObject place = Make("SafePlaceOnLand" + (x < 0 ? "L" : "R"), walkTo, true, typeof(BoxCollider));
				place.transform.localPosition = new Vector3(x, 0f, 0f);
				place.transform.localScale = new Vector3(10f, 1f, length);
				place.GetComponent<BoxCollider>().enabled = false;
				// Close beside the fuselage, short of where the slides and the jumps off the wings set people down (3 m
				// out from the wall), so the way from there out to the safe areas stays clear.
				Area("UnsafeArea" + (x < 0 ? "L" : "R"), unsafeAreas, new Vector3(Math.Sign(x) * (wall + 1f), 0f, 0f), new Vector3(2f, 4f, length * 2f));
			}
			return terrain;
		}

		/// <summary>A trigger box that tells when the user is in it.</summary>
		private static GameObject Area(string name, Transform parent, Vector3 position, Vector3 size) {
			GameObject go = Make(name, parent, true, typeof(BoxCollider), typeof(RedirectCollider));
			go.transform.localPosition = position;
			BoxCollider box = go.GetComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			return go;
		}

		/// <summary>
		/// The UI root "Canvas": the fade panel, the subtitles, the error manager's tip panel and blood panel, the
		/// choice panel; then the pause objects.
		/// </summary>
		private static void BuildLevelCanvas() {
			Transform canvas = Make("Canvas").transform;
			Make("BloodPanel", canvas, true, typeof(Image));
			Transform tip = Make("MessageTextPanel", canvas, true, typeof(Image)).transform;
			Make("GameOverText", tip, true, typeof(Text));
			Make("Image", tip, true, typeof(Image));
			Make("TouchToContinue", tip, true, typeof(Text));
			Make("Subtitles", canvas, true, typeof(Text), typeof(SubtitleManager));
			Make("FadePanel", canvas, true, typeof(Image), typeof(FadeInOut));
			BuildPause();
		}

		/// <summary>
		/// The level EG01_Overrun_777's own objects: the corridor, head-call and door-4 redirect colliders, the
		/// landing gear and engines swapped at impact, the emergency lights, the hole's blocker, the outside respawn
		/// places, the overhead bin, and the wing colliders and inside audio parents of its manager's inspector.
		/// </summary>
		private static void BuildOverrunExtras(SMFor777OverrunEG5 manager) {
			Transform plane = GameObject.Find("PlaneAndPlaceholders").transform;
			Transform door2L = plane.Find("2L"), door3L = plane.Find("3L"), door3R = plane.Find("3R"), door4R = plane.Find("4R");
			float z2 = door2L.localPosition.z, z3 = door3L.localPosition.z, z4 = door4R.localPosition.z;
			// Past doors 3 towards doors 2, on each aisle: the wrong way.
			foreach (Transform aisle in new[] { plane.Find("Aisles/From2To3L"), plane.Find("Aisles/From2To3R") }) {
				GameObject corridor = Area(aisle.name == "From2To3L" ? "Door3To2LCollider" : "Door3To2RCollider", plane, aisle.localPosition, new Vector3(1f, 2f, z2 - z3 - 2f * exitGap));
				corridor.transform.localPosition = new Vector3(aisle.localPosition.x, 1f, (z2 + z3) / 2f);
			}
			// Half-way from doors 4 to doors 3, across the cabin.
			GameObject callToHead = Make("CallToHeadCollider", plane, true, typeof(BoxCollider), typeof(CallToHeadCollider));
			callToHead.transform.localPosition = new Vector3(0f, 1f, (z3 + z4) / 2f);
			callToHead.GetComponent<BoxCollider>().size = new Vector3(6f, 2f, 0.5f);
			callToHead.GetComponent<BoxCollider>().isTrigger = true;
			Area("RedirectCollider4R", plane, door4R.localPosition + new Vector3(-1f, 1f, 0f), new Vector3(1.5f, 2f, exitGap));
			Make("PlayerBlockerNear4RS", plane, true, typeof(BoxCollider));
			foreach (string part in new[] { "NoseGear", "Wheels", "RearGear_L", "RearGear_R", "Engine_L", "Engine_R", "AfterImpact_Engine_L", "AfterImpact_Engine_R" })
				Make(part, plane);
			GameObject lights = Make("B777_Lights", plane, true, typeof(EmergencyLightManager));
			Make("LightStrip", lights.transform, true, typeof(MeshRenderer));
			// The bin over the user's luggage seat (the aisle seat of the user's block), where TakeLuggage looks up.
			GameObject bin = Make("OverHeadBin_RC 19", plane, true, typeof(BoxCollider));
			bin.transform.position = GameObject.Find("LuggageOnShelf").transform.position;
			Place("ExternalRespawnPlaceL", plane, door3L.localPosition + new Vector3(-10f, -5f, 0f), -90f);
			Place("ExternalRespawnPlaceR", plane, door3R.localPosition + new Vector3(10f, -5f, 0f), 90f);
			// The wings: beside doors 3, out of reach of a user who slides down.
			manager.wingColliders = new[] { -1f, 1f }.Select(x => Area(x < 0 ? "LeftWingCollider" : "RightWingCollider", plane, new Vector3(x * 12f, 0f, z3 - 6f), new Vector3(14f, 2f, 6f)).GetComponent<RedirectCollider>()).ToArray();
			manager.insideAudioSourcesParents = new[] { Make("InsideAudioSources", plane).transform };
		}
	}

	/// <summary>
	/// Stands for the people's animator controller asset where the engine stand-in's rules and the states the
	/// host names (StandInPlayer.AnimatorStates) don't reach: Seated starts true; a person who stands up on the
	/// seat block (Seated turning false) rests in IdleOnSeatBlockStill; a side step (the trigger's own state,
	/// SideStepLeft or SideStepRight) leads, with OnSeatBlock off, onto the aisle, and from the aisle onto the seat
	/// block, facing back with Backwards on. It also stands for the steps' root motion: a side step on the seat
	/// block carries the person onto the seat given for it, a step onto the aisle carries them sideways from the
	/// aisle seat to the middle of the aisle (BuildCabin's 0.45 m), turning them round when it faces back, each
	/// over the state's time; and for the turn on the spot (Turn).
	/// </summary>
	public sealed class PlaceholderAnimatorController : MonoBehaviour {
		/// <summary>How far a step onto the aisle carries a person sideways.</summary>
		private const float aisleStep = 0.45f;
		private Animator animator;
		private NavMeshAgent agent;
		private bool wasInAisle;
		/// <summary>The step whose motion runs, where it started and ends, its turn, and the game time its state ends.</summary>
		private string step;
		private Vector3 stepFrom, stepTo;
		private Quaternion stepFacing;
		private float stepTurn, stepEnd;
		/// <summary>The turn on the spot that runs: where it started and by how much.</summary>
		private Quaternion turnFrom;
		private float turnAngle;

		private void Awake() {
			animator = GetComponent<Animator>();
			agent = GetComponent<NavMeshAgent>();
			animator.SetBool("Seated", true);
		}

		private void Update() {
			AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
			if (!animator.GetBool("Seated") && animator.GetBool("OnSeatBlock") && (state.IsName("Idle") || state.IsName("IdleSeatedStill")))
				animator.Play("IdleOnSeatBlockStill");
			string facing = animator.GetBool("Backwards") ? "Back" : "Front";
			foreach (string side in new[] { "Left", "Right" }) {
				if (state.IsName("SideStep" + side) && !animator.GetBool("OnSeatBlock"))
					animator.Play("StepOn" + side + "Aisle" + facing + "Facing");
				else if (state.IsName("SideStep" + side) && wasInAisle)
					animator.Play("StepOn" + side + "SeatBlock" + facing + "Facing");
			}
			state = animator.GetCurrentAnimatorStateInfo(0);
			wasInAisle = state.IsName("Locomotion.Idle");
			Move(state);
			Turn(animator.GetCurrentAnimatorStateInfo(0));
		}

		/// <summary>
		/// The turn on the spot: a person standing idle (not seated, off their agent's path: the turns the door
		/// behaviours wait for, which read no root motion; the walks turn, with their agent on, by the engine stand-in's
		/// root rotation that their OnAnimatorMove applies, so no one is turned by both) with Speed 0 and a Direction beyond 30° (the least
		/// the behaviours hand to the animator to turn; the slide's tilt, which JumpAndSlide also gives as Direction, is
		/// less) plays TurnOnSpot, which turns them by that Direction over the state's time and ends in the locomotion idle.
		/// </summary>
		private void Turn(AnimatorStateInfo state) {
			if (!animator.enabled)
				return;
			if (state.IsName("TurnOnSpot")) {
				float part = Mathf.Clamp01(state.normalizedTime);
				transform.rotation = Quaternion.AngleAxis(turnAngle * part, Vector3.up) * turnFrom;
				if (part >= 1f)
					animator.Play("Locomotion.Idle");
			} else if ((state.IsName("Idle") || state.IsName("IdleOnSeatBlockStill")) && !animator.GetBool("Seated") && !agent.enabled && animator.GetFloat("Speed") == 0f && Mathf.Abs(animator.GetFloat("Direction")) > 30f) {
				turnAngle = animator.GetFloat("Direction");
				turnFrom = transform.rotation;
				animator.Play("TurnOnSpot");
			}
		}

		/// <summary>Moves the person along the current step, or to its end when its state has run out.</summary>
		private void Move(AnimatorStateInfo state) {
			string current = null;
			foreach (string name in new[] { "SideStepLeft", "SideStepRight", "StepOnLeftAisleFrontFacing", "StepOnLeftAisleBackFacing", "StepOnRightAisleFrontFacing", "StepOnRightAisleBackFacing" })
				if (state.IsName(name))
					current = name;
			if (step != null && current != step) {
				if (Time.time >= stepEnd)
					Carry(1f);
				step = null;
			}
			if (current == null || !animator.enabled)
				return;
			if (step == null) {
				step = current;
				stepFrom = transform.position;
				stepFacing = transform.rotation;
				stepEnd = Time.time + (1f - state.normalizedTime) * state.length;
				Seat seat = GetComponent<Person>().GetCurrentSeat();
				float side = current.Contains("Right") ? 1f : -1f;
				if (current.StartsWith("SideStep"))
					stepTo = seat != null ? seat.gameObject.transform.position : stepFrom;
				else
					stepTo = stepFrom + transform.right * side * aisleStep;
				stepTurn = current.EndsWith("BackFacing") ? side * 180f : 0f;
			}
			Carry(Mathf.Clamp01(state.normalizedTime));
		}

		/// <summary>Puts the person where the step has carried them at that part of it.</summary>
		private void Carry(float part) {
			transform.position = Vector3.Lerp(stepFrom, stepTo, part);
			transform.rotation = Quaternion.AngleAxis(stepTurn * part, Vector3.up) * stepFacing;
		}
	}
}
