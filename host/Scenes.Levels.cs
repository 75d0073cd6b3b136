using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>The tutorial and the levels EG02 to EG06, each with its manager and the scenario named after its scene.</summary>
		static partial void AddLevels(Dictionary<string, LevelSetup> levels) {
			levels.Add("EG00_Tutorial_A320", new LevelSetup(typeof(SimulationManagerForEvacGame), "EG00_Tutorial_A320"));
			levels.Add("EG02_UnplannedDitching_A320", new LevelSetup(typeof(SMForA320UnplannedDitchingEG6bis), "EG02_UnplannedDitching_A320"));
			levels.Add("EG03_AFatalEncounter", new LevelSetup(typeof(SMFor777Incursion), "EG03_AFatalEncounter"));
			levels.Add("EG04_Survivor", new LevelSetup(typeof(SMForA320Survivor), "EG04_Survivor"));
			levels.Add("EG05_RejectedTakeOff", new LevelSetup(typeof(SMForERJ145AbortedTakeOff), "EG05_RejectedTakeOff"));
			levels.Add("EG06_CabinSmoke", new LevelSetup(typeof(SMForERJ145CabinSmoke), "EG06_CabinSmoke"));
		}

		/// <summary>The objects only one of these levels' scripts finds by name, and its manager's inspector fields.</summary>
		static partial void BuildLevelExtras(string scene, SimulationManager manager) {
			Transform plane = GameObject.Find("PlaneAndPlaceholders").transform;
			switch (scene) {
				case "EG00_Tutorial_A320":
					// No script of the tutorial turns the choices on or fades the scene in: its scene shows both from the start.
					GameObject.Find("MaleUser").GetComponent<EvacGameUserControlsNew>().showGUI = true;
					GameObject.Find("FadePanel").GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0f);
					break;
				case "EG02_UnplannedDitching_A320":
					BuildDitchingExtras((SMForA320UnplannedDitchingEG6bis)manager, plane);
					break;
				case "EG03_AFatalEncounter":
					BuildIncursionExtras((SMFor777Incursion)manager, plane);
					break;
				case "EG04_Survivor":
					BuildSurvivorExtras((SMForA320Survivor)manager, plane);
					break;
				case "EG05_RejectedTakeOff":
					BuildRejectedTakeOffExtras((SMForERJ145AbortedTakeOff)manager, plane);
					break;
				case "EG06_CabinSmoke":
					BuildCabinSmokeExtras((SMForERJ145CabinSmoke)manager, plane);
					break;
			}
		}

		/// <summary>
		/// EG02 on water: the explosion, the emergency lights, the seat rows' level-of-detail objects, the wing boxes
		/// beside the overwing doors, the 2R redirect capsule, the call to the front doors, the water effect with its
		/// surface and foam ends, the drowning effect, the rafts (with their seats) at 1L and 1R, the overhead bin.
		/// </summary>
		private static void BuildDitchingExtras(SMForA320UnplannedDitchingEG6bis manager, Transform plane) {
			manager.explosionManager = Make("ExplosionManager", plane, true, typeof(AudioSource), typeof(ExplosionManager)).GetComponent<ExplosionManager>();
			Lights("A320_Lights", plane);
			SeatRowLods(plane, 27);
			foreach (string side in new[] { "Left", "Right" }) {
				Vector3 door = plane.Find(side + "Overwing1").localPosition;
				GameObject wing = Make(side + "WingCloseToDoor", plane, true, typeof(BoxCollider));
				wing.transform.localPosition = door + new Vector3(Math.Sign(door.x) * 2f, 0f, -1f);
				wing.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 5f);
			}
			GameObject redirect = Make("RedirectCollider2R", plane, true, typeof(CapsuleCollider), typeof(RedirectCollider));
			redirect.transform.localPosition = plane.Find("2R").localPosition + new Vector3(-1f, 1f, 0f);
			// Across the cabin a row behind the front doors: the user going to them passes it.
			Trigger<CallToHeadCollider>("CallToHeadCollider", plane, new Vector3(0f, 1f, RowZ(plane, 2)), new Vector3(6f, 2f, 0.5f));
			Make("WaterEffects", plane, true, typeof(WaterEffectManager));
			Make("Water", plane);
			Make("FakeFoam_Start", plane);
			Make("FakeFoam_End", plane);
			Make("DrownEffect", plane, true, typeof(DrownEffect));
			foreach (string exit in new[] { "1L", "1R" }) {
				// The exit's slide is its raft, with the seats the slide and the script find.
				GameObject raft = plane.Find(exit).GetComponent<Slide>().slideGameObject;
				raft.name = "A320_SlideRaft";
				Transform seats = Make("Seats", raft.transform).transform;
				for (int i = 0; i < 6; i++) {
					GameObject seat = Make("0" + (1 + i / 3) + "ABC"[i % 3], seats, true, typeof(BoxCollider));
					seat.transform.localPosition = new Vector3((i % 3 - 1) * 0.3f, 1f, 0.1f + (i / 3) * 0.3f);
					seat.GetComponent<BoxCollider>().isTrigger = true;
				}
			}
			Make("OverheadBinDoor_29", plane);
			LifeVestProps();
		}

		/// <summary>
		/// EG03 on the runway: the cabin placed as the script's coordinates have it (doors 4 at z -9), the call-back
		/// and luggage-trap triggers, the corridor colliders from doors 4, the luggagers' blocks, the other plane, the
		/// nose section, the lights, the gear, the respawn places, the overhead bins, and its manager's inspector fields.
		/// </summary>
		private static void BuildIncursionExtras(SMFor777Incursion manager, Transform plane) {
			Align(plane, "4L", -9f);
			float z3 = plane.Find("3L").localPosition.z, z4 = plane.Find("4L").localPosition.z, z5 = plane.Find("5L").localPosition.z;
			float aisleX = plane.Find("Aisles/From3To4R").localPosition.x;
			Trigger<CallToHeadCollider>("CallToBackCollider", plane, new Vector3(0f, 1f, (z3 + z4) / 2f + 2f), new Vector3(6f, 2f, 0.5f));
			Trigger<CallToHeadCollider>("LuggageTrapCollider", plane, new Vector3(0f, 1f, (z3 + z4) / 2f - 1f), new Vector3(6f, 2f, 0.5f));
			foreach (string side in new[] { "L", "R" }) {
				float x = side == "L" ? -aisleX : aisleX;
				Area("Door4To5" + side + "Collider", plane, new Vector3(x, 1f, (z4 + z5) / 2f), new Vector3(1f, 2f, 1f));
				Area("Door4To3" + side + "Collider", plane, new Vector3(x, 1f, z4 + exitGap), new Vector3(1f, 2f, 1f));
				GameObject block = Make("Luggager" + side + "Block", plane, true, typeof(BoxCollider));
				block.transform.localPosition = new Vector3(x, 1f, RowZ(plane, 28));
				Place("ExternalRespawnPlace" + side, plane, plane.Find("4" + side).localPosition + new Vector3(side == "L" ? -10f : 10f, -5f, 0f), side == "L" ? -90f : 90f);
			}
			Make("A320_Extern", null, true, typeof(Animator));
			Transform b777 = Make("B777", Make("B777Prefab", plane).transform).transform;
			Make("Sez_A", b777, true, typeof(Animator));
			Lights("B777_Lights", plane);
			Make("NoseGear", plane);
			Make("Wheels", plane);
			// The bins over the user's seat and the luggagers', with the luggage on their shelf inside.
			foreach (string[] bin in new[] { new[] { "OverHeadBin_L 22", "C26" }, new[] { "OverHeadBin_L 23", "C28" }, new[] { "OverHeadBin_R 23", "G28" } })
				Make("Luggage", OverheadBin(bin[0], plane, bin[1]));
			manager.wingColliders = new[] { -1f, 1f }.Select(x => Area(x < 0 ? "LeftWingCollider" : "RightWingCollider", plane, new Vector3(x * 12f, 0f, z3 - 6f), new Vector3(14f, 2f, 6f)).GetComponent<RedirectCollider>()).ToArray();
			manager.insideAudioSourcesParents = new[] { Make("InsideAudioSources", plane).transform };
			manager.objectToHideAtImpact = new[] { Make("HiddenAtImpact", plane) };
			manager.scrap = Make("Scrap", plane, true, typeof(Animator));
			// The other plane burns in front of the cabin.
			UnsafeAreasAt(plane.Find("1L").localPosition.z + 60f);
		}

		/// <summary>
		/// EG04 in a field: the cabin placed as the script's coordinates have it (the second overwing exits at z 2.6),
		/// the explosion, the oxygen masks above the user's row with their locker doors, the broken windows, the nose
		/// section and engines, the lights, the seat rows' level-of-detail objects, the call near the wings, the wing
		/// jump places, the respawn places, the overhead bin, and its manager's inspector fields.
		/// </summary>
		private static void BuildSurvivorExtras(SMForA320Survivor manager, Transform plane) {
			Align(plane, "LeftOverwing2", 2.6f);
			manager.explosionManager = Make("ExplosionManager", plane, true, typeof(AudioSource), typeof(ExplosionManager)).GetComponent<ExplosionManager>();
			OxygenMasks(manager, plane, 13);
			foreach (string window in new[] { "BrokenWindow1", "BrokenWindow2" })
				Make(window, plane, true, typeof(MeshRenderer)).GetComponent<MeshRenderer>().enabled = false;
			foreach (string part in new[] { "Sez_A", "Engine_L", "Engine_R" })
				Make(part, plane, true, typeof(Animator));
			Lights("A320_Lights", plane);
			SeatRowLods(plane, 27);
			Trigger<CallToHeadCollider>("NearWingsCTHCollider", plane, new Vector3(0f, 1f, RowZ(plane, 12)), new Vector3(6f, 2f, 0.5f));
			WingJumpPlaces(plane);
			OverwingExits(plane);
			Place("WingRespawnPlace", plane, plane.Find("LeftOverwing2").localPosition + new Vector3(-2f, 0f, 0f), -90f);
			Place("ExternalRespawnPlace", plane, plane.Find("LeftOverwing2").localPosition + new Vector3(-8f, -3f, 0f), -90f);
			Make("OverheadBinDoor_11", plane);
			// The engines burn in front of the wings.
			UnsafeAreasAt(plane.Find("1L").localPosition.z + 40f);
			manager.wingColliders = WingColliders(plane);
			manager.insideAudioSourcesParents = new[] { Make("InsideAudioSources", plane).transform };
			manager.objectToHideAtImpact = new[] { Make("HiddenAtImpact", plane) };
		}

		/// <summary>
		/// EG05 on the runway: the cabin placed and sized as the script's coordinates have it, the call to the front,
		/// the luggage traps and the luggagers' blocks, the 1R door-area colliders, the taxiing plane, the lights, the
		/// overhead bins with the luggage on their shelves, the respawn places, and its manager's inspector fields.
		/// </summary>
		private static void BuildRejectedTakeOffExtras(SMForERJ145AbortedTakeOff manager, Transform plane) {
			// The script's cabin has its rows 0.6 m apart: the front doors at z 9.5 (its door area 7.5 to 10.7), the
			// overwing exits at 1.7 (its wing band 1.32 to 1.97), 14C's and 10B's rows under a metre behind the z
			// where a user walking on past them holding their bags fails (1.27, 3.85), the user's row just behind
			// the z where keeping the luggage fails (-0.55).
			plane.localScale = new Vector3(1f, 1f, 0.6f / rowPitch);
			Align(plane, "1R", 9.5f);
			float z1 = plane.Find("1R").localPosition.z;
			// Within 3 m of 8B's row, so a user who walks past 8B holding its bag reaches the call still near 8B.
			Trigger<CallToHeadCollider>("CallToHeadCollider", plane, new Vector3(0f, 1f, RowZ(plane, 5)), new Vector3(3f, 2f, 0.5f));
			// The traps let the clock on past where the rewinds turn to the next luggager (86 s, 96 s), at 14C's and
			// 10B's rows: a user who walks on past them holding their bags fails within the second, and the rewinds
			// put the user 0.7 behind them, as behind 8B's block.
			Trigger<CallToHeadCollider>("LuggageTrap1Collider", plane, new Vector3(0f, 1f, RowZ(plane, 14)), new Vector3(3f, 2f, 0.5f));
			Trigger<CallToHeadCollider>("LuggageTrap2Collider", plane, new Vector3(0f, 1f, RowZ(plane, 10)), new Vector3(3f, 2f, 0.5f));
			Area("PreDoor1RCollider", plane, new Vector3(0f, 1f, z1 - 0.5f), new Vector3(2f, 2f, 1f));
			Area("PostDoor1RCollider", plane, new Vector3(0f, 1f, z1 + 0.6f), new Vector3(2f, 2f, 1f));
			int[] luggagerRows = { 14, 10, 8 };
			for (int i = 0; i < 3; i++) {
				GameObject block = Make("Luggager" + (i + 1) + "Block", plane, true, typeof(BoxCollider));
				block.transform.localPosition = new Vector3(0f, 1f, RowZ(plane, luggagerRows[i]));
			}
			Make("ERJ145_Prefab", null, true, typeof(Animator));
			Lights("ERJ145_Lights", plane);
			// The bins over seat B of rows 8, 10, 14 and 16 (the luggagers' and the user's, where TakeLuggage looks up),
			// each with the luggage on its shelf beside it.
			Transform bins = Make("OverheadBins", plane).transform;
			foreach (int row in new[] { 8, 10, 14, 16 }) {
				string bin = ((row - 4) / 2).ToString("00");
				Transform box = OverheadBin("OverheadBin_" + bin, bins, "B" + row.ToString("00"));
				Make("LuggageOnShelfPassenger_" + bin, bins).transform.position = box.position;
			}
			Place("WingsAisleRespawnPlace", plane, new Vector3(0f, 0f, plane.Find("LeftOverwing1").localPosition.z), 0f);
			Place("DoorAisleRespawnPlace", plane, new Vector3(0f, 0f, z1 - 1f), 0f);
			ExternalRespawnPlaces(plane, "1");
			manager.insideAudioSourcesParents = new[] { Make("InsideAudioSources", plane).transform };
			// The fire is on the wings and behind them.
			UnsafeAreasAt(z1 - 60f);
		}

		/// <summary>
		/// EG06 on the runway: the cabin placed as the script's coordinates have it (the overwing exits at z 1.7), the
		/// oxygen masks above the user's row, the assistant's warning area by the front smoke, the passengers'
		/// activation triggers, the wing-door colliders, the lights, the cabin smoke volumes, the wing jump places,
		/// the respawn places, the overhead bin, and its manager's inspector fields.
		/// </summary>
		private static void BuildCabinSmokeExtras(SMForERJ145CabinSmoke manager, Transform plane) {
			Align(plane, "LeftOverwing1", 1.7f);
			float zWing = plane.Find("LeftOverwing1").localPosition.z;
			OxygenMasks(manager, plane, 6);
			Area("AwayFromHeadCollider", plane, new Vector3(0f, 1f, RowZ(plane, 2)), new Vector3(2f, 2f, 2f));
			Trigger<CallToHeadCollider>("PassengerActivation1Collider", plane, new Vector3(0f, 1f, RowZ(plane, 8)), new Vector3(3f, 2f, 0.5f));
			Trigger<CallToHeadCollider>("PassengerActivation2Collider", plane, new Vector3(0f, 1f, RowZ(plane, 10)), new Vector3(3f, 2f, 0.5f));
			Area("PreWingDoorCollider", plane, new Vector3(0f, 1f, zWing + 0.9f), new Vector3(2f, 2f, 0.8f));
			Area("PostWingDoorCollider", plane, new Vector3(0f, 1f, zWing - 0.9f), new Vector3(2f, 2f, 0.8f));
			Lights("ERJ145_Lights", plane);
			for (int i = 1; i <= 4; i++)
				Make("CabinSmoke" + i, plane).transform.localPosition = new Vector3(0f, 1f, RowZ(plane, i));
			WingJumpPlaces(plane);
			OverwingExits(plane);
			Place("DoorAisleRespawnPlace", plane, new Vector3(0f, 0f, zWing), 0f);
			ExternalRespawnPlaces(plane, "Overwing1");
			Make("OverheadBin_00", plane);
			// The smoke comes from the front.
			UnsafeAreasAt(plane.Find("1L").localPosition.z + 40f);
			manager.wingColliders = WingColliders(plane);
			manager.insideAudioSourcesParents = new[] { Make("InsideAudioSources", plane).transform };
		}

		/// <summary>The life vest in its pouch and in the hand, which the people of a level on water take from under their seat.</summary>
		private static void LifeVestProps() {
			Transform characters = GameObject.Find("Characters").transform;
			foreach (Transform person in new[] { characters.Find("MaleUser") }.Concat(characters.Find("PassengerTemplates").Cast<Transform>())) {
				Transform hand = person.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
				Make("LifeVest_Pouch", hand, false);
				Make("LifeVest", hand, false);
			}
		}

		/// <summary>
		/// The overwing exits' aisle places in the aisle, by the exit's row: people reach them along the aisle, then
		/// step onto the seat block towards the exit.
		/// </summary>
		private static void OverwingExits(Transform plane) {
			foreach (Door door in plane.GetComponentsInChildren<Door>().Where(d => !d.isFloorLevel)) {
				Transform aislePlace = door.transform.Find("AislePlace");
				aislePlace.position = new Vector3(plane.position.x, aislePlace.position.y, door.transform.position.z);
				// Out of the exit the people stand on the wing, with the wing's jump place a little further out.
				door.transform.Find("OutsideRespawnPlace").localPosition = new Vector3(0f, 0f, 1.2f);
				door.transform.Find("JumpPlace").localPosition = new Vector3(0f, 0f, 2f);
			}
		}

		/// <summary>An overhead bin's box above a seat, where TakeLuggage looks for it from the seat under the luggage.</summary>
		private static Transform OverheadBin(string name, Transform parent, string seat) {
			GameObject bin = Make(name, parent, true, typeof(BoxCollider));
			bin.transform.position = GameObject.Find(seat).transform.position + new Vector3(0f, 2.3f, 0f);
			bin.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.4f, 2f * rowPitch - 0.1f);
			return bin.transform;
		}

		/// <summary>Moves the plane (and with it the ground, which starts at the plane's position) along z so the exit stands at z.</summary>
		private static void Align(Transform plane, string exit, float z) {
			plane.position = new Vector3(0f, 0f, z - plane.Find(exit).localPosition.z * plane.localScale.z);
		}

		/// <summary>
		/// Moves the unsafe areas beside the plane to the given z (a cabin length away from the exits the level's
		/// people use): the level's dangers lie there, not between its exits and the safe areas.
		/// </summary>
		private static void UnsafeAreasAt(float z) {
			foreach (Transform area in GameObject.Find("UnsafeAreas").transform)
				area.localPosition = new Vector3(area.localPosition.x, area.localPosition.y, z);
		}

		/// <summary>The z of a seat row in the plane, read off its first seat.</summary>
		private static float RowZ(Transform plane, int row) {
			Transform seats = plane.Find("Seats");
			string suffix = row.ToString("00");
			for (int i = 0; i < seats.childCount; i++) {
				if (seats.GetChild(i).name.EndsWith(suffix))
					return seats.GetChild(i).localPosition.z;
			}
			return 0f;
		}

		/// <summary>A trigger box with the given component (a call or redirect collider).</summary>
		private static GameObject Trigger<T>(string name, Transform parent, Vector3 position, Vector3 size) where T : Component {
			GameObject go = Make(name, parent, true, typeof(BoxCollider), typeof(T));
			go.transform.localPosition = position;
			BoxCollider box = go.GetComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			return go;
		}

		/// <summary>The emergency lights, with a light strip for their materials.</summary>
		private static void Lights(string name, Transform plane) {
			GameObject lights = Make(name, plane, true, typeof(EmergencyLightManager));
			Make("LightStrip", lights.transform, true, typeof(MeshRenderer));
		}

		/// <summary>The A320's seat rows as the scripts hide them: "Left" and "Right", each with "A320_Seats_NN" per row.</summary>
		private static void SeatRowLods(Transform plane, int rows) {
			foreach (string side in new[] { "Left", "Right" }) {
				Transform parent = Make(side, plane).transform;
				for (int row = 1; row <= rows; row++)
					Make("A320_Seats_" + row.ToString("00"), parent, true, typeof(LODGroup));
			}
		}

		/// <summary>The oxygen masks above a row, one per seat, with their locker doors as the manager's omDoors.</summary>
		private static void OxygenMasks(SimulationManager manager, Transform plane, int row) {
			manager.oxygenMaskList = new List<OxygenMask>();
			var doors = new List<Transform>();
			Transform seats = plane.Find("Seats");
			for (int i = 0; i < seats.childCount; i++) {
				Transform seat = seats.GetChild(i);
				if (!seat.name.EndsWith(row.ToString("00")))
					continue;
				GameObject mask = Make("OxygenMask" + seat.name, plane, true, typeof(Animator), typeof(LODGroup), typeof(OxygenMask));
				mask.transform.localPosition = seat.localPosition + new Vector3(0f, 1.8f, 0f);
				Transform model = Make("Mask", Make("OxygenMask", mask.transform).transform).transform;
				Make("Top", model);
				manager.oxygenMaskList.Add(mask.GetComponent<OxygenMask>());
				doors.Add(Make("OxygenMaskDoor" + seat.name, mask.transform).transform);
			}
			manager.omDoors = doors.ToArray();
			// The people's controller: the trigger takes the mask, slips it on and tightens it, then goes back.
			string[] states = { "WearOxygenMask", "TakeMask_PRE", "TakeMask_POST", "SlipMask_PRE", "SlipMask_POST", "Tighten_PRE", "Tighten_POST" };
			for (int i = 0; i + 1 < states.Length; i++)
				StandInPlayer.AnimatorStates[states[i]] = states[i + 1];
			StandInPlayer.AnimatorStates["Tighten_POST"] = string.Empty;
		}

		/// <summary>The places on the wings' trailing edges where the overwing exits' people jump down.</summary>
		private static void WingJumpPlaces(Transform plane) {
			foreach (string side in new[] { "Left", "Right" }) {
				Vector3 door = plane.Find(side + "Overwing1").localPosition;
				JumpPlace place = Place(side + "OverwingJumpPlace", plane, door + new Vector3(Math.Sign(door.x) * 3f, 0f, -2f), side == "Left" ? -90f : 90f).gameObject.AddComponent<JumpPlace>();
				place.jumpPlaceGameObject = place.gameObject;
			}
		}

		/// <summary>The wings' edges in front of the overwing exits, where the user must not step off.</summary>
		private static RedirectCollider[] WingColliders(Transform plane) {
			return new[] { "Left", "Right" }.Select(side => {
				Vector3 door = plane.Find(side + "Overwing1").localPosition;
				return Area(side + "WingCollider", plane, door + new Vector3(Math.Sign(door.x) * 3f, 0f, 4f), new Vector3(3f, 2f, 2f)).GetComponent<RedirectCollider>();
			}).ToArray();
		}

		/// <summary>The places outside on both sides, beside the exits of a group, where a user hurt outside comes back.</summary>
		private static void ExternalRespawnPlaces(Transform plane, string exitGroup) {
			foreach (string side in new[] { "L", "R" }) {
				Transform exit = plane.Find(exitGroup == "1" ? "1" + side : (side == "L" ? "Left" : "Right") + exitGroup);
				Place("ExternalRespawnPlace" + side, plane, exit.localPosition + new Vector3(side == "L" ? -8f : 8f, -3f, 0f), side == "L" ? -90f : 90f);
			}
		}
	}
}
