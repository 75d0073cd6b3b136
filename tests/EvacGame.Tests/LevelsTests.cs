using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace EvacGame.Tests {
	/// <summary>The tutorial and the levels EG02 to EG06 played through the host, from the menu to the debriefing.</summary>
	public class LevelsTests {
		/// <summary>Scenario seconds since the level's first flight phase.</summary>
		private static double Clock() {
			FieldInfo current = typeof(SimulationManager).GetField("currentTime", BindingFlags.Instance | BindingFlags.NonPublic);
			FieldInfo initial = typeof(SimulationManager).GetField("initialTime", BindingFlags.Instance | BindingFlags.NonPublic);
			return ((DateTime)current.GetValue(SimulationManager.simulationManagerInstance) - (DateTime)initial.GetValue(SimulationManager.simulationManagerInstance)).TotalSeconds;
		}

		/// <summary>
		/// Plays host commands and the player's moves: "await Name [Target]" waits until the behaviour is offered,
		/// then chooses it; "face H" turns the body to the heading H (0 towards the front); "walkto Name" walks
		/// until level with the object; "walkx X" walks until at x X (the aisle); "walknear Name [D]" walks until D (0.6)
		/// from the object; "warn Name" walks up to the luggager, warns it once it holds its bag, waits until the bag is
		/// down, then goes back to the line it came along, facing as before.
		/// </summary>
		private static void Play(Play play, string commands) {
			foreach (string line in commands.Split(';').Select(c => c.Trim())) {
				string[] words = line.Split(' ');
				Transform user = UnityEngine.Object.FindObjectOfType<UserPassenger>()?.transform;
				UserControls controls = UnityEngine.Object.FindObjectOfType<UserControls>();
				switch (words[0]) {
					case "await":
						Assert.True(play.UntilGameTime(() => controls.GetOfferedBehaviors().Any(b => b.Name == words[1] && (words.Length < 3 || b.Target == words[2])), 20), line);
						Assert.True(play.Session.Choose(words[1], words.Length > 2 ? words[2] : null), line);
						break;
					case "face":
						play.Face(user, float.Parse(words[1]));
						break;
					case "warn":
						string name = line.Substring(5);
						Transform luggager = GameObject.Find(name).transform;
						float x = user.position.x, heading = user.eulerAngles.y;
						Face(play, user, luggager.position);
						play.WalkUntil(() => Utils.FloorDistance(user.position, luggager.position) < 1.2f, line);
						Assert.True(play.UntilGameTime(() => luggager.GetComponent<Passenger>().hasLuggage, 20), line);
						Face(play, user, luggager.position);
						play.WalkUntil(() => controls.GetOfferedBehaviors().Any(b => b.Name == "WarnLuggager" && b.Target == name), line);
						Assert.True(play.Session.Choose("WarnLuggager", name), line);
						Assert.True(play.UntilGameTime(() => !luggager.GetComponent<Passenger>().hasLuggage, 5), line);
						Play(play, FormattableString.Invariant($"face {(x > user.position.x ? 90 : 270)}; walkx {x}; face {heading}"));
						break;
					case "walkto":
						play.WalkUntil(() => Math.Abs(user.position.z - GameObject.Find(words[1]).transform.position.z) < 0.1f, line);
						break;
					case "walkx":
						play.WalkUntil(() => Math.Abs(user.position.x - float.Parse(words[1])) < 0.05f, line);
						break;
					case "walknear":
						play.WalkUntil(() => Utils.FloorDistance(user.position, GameObject.Find(words[1]).transform.position) < (words.Length > 2 ? float.Parse(words[2]) : 0.6f), line);
						break;
					default:
						play.Session.Run(line);
						break;
				}
			}
		}

		/// <summary>Turns the body towards a place.</summary>
		private static void Face(Play play, Transform user, Vector3 place) {
			play.Face(user, Mathf.Atan2(place.x - user.position.x, place.z - user.position.z) * Mathf.Rad2Deg);
		}

		[Theory]
		[InlineData("EG00_Tutorial_A320", 0, "wait 1; await StandUp; await StepOnAisle; wait 1.5; walkto 1L; face 270; walknear 1L 1.4; await OpenFloorLevelDoor 1L; wait 3; walknear 1L; await JumpAndSlide 1L; wait 6; hold Vertical 1 18")]
		[InlineData("EG02_UnplannedDitching_A320", 2, "wait 20; await FastenSeatBelt; await Brace; wait 62; await Unbrace; await UnfastenSeatBelt; await TakeAndWearLifeVest; await StandUp; await StepOnAisle; wait 1.5; walkto 1L; face 270; walknear 1L 1.4; await OpenFloorLevelDoor 1L; wait 3; walknear 1L; await InflateLifeVest; await ExitFLDoorOnRaft 1L; await SeatOnRaft 1L; wait 3")]
		[InlineData("EG03_AFatalEncounter", 3, "await FastenSeatBelt; wait 50; await UnfastenSeatBelt; await StandUp; await StepOnAisle; wait 1.5; face 180; warn LuggagerL; walkto 4L; face 270; walknear 4L 1.4; await OpenFloorLevelDoor 4L; wait 3; walknear 4L; await JumpAndSlide 4L; wait 6; hold Vertical 1 18")]
		[InlineData("EG04_Survivor", 4, "wait 23.5; await FastenSeatBelt; await TakeAndWearOxygenMask; await Brace; wait 30; await Unbrace; await UnfastenSeatBelt; await StandUp; await StepOnAisle; wait 1.5; face 90; walkx 0; face 0; walkto LeftOverwing2; await ReachAndExitDoorOnWings LeftOverwing2; await JumpDown LeftOverwing2; wait 4; hold Vertical 1 14")]
		[InlineData("EG05_RejectedTakeOff", 5, "wait 5.5; await FastenSeatBelt; wait 60; await UnfastenSeatBelt; await StandUp; await SideStep Left; await StepOnAisle; wait 1.5; warn Luggager 14C; warn Luggager 10B; warn Luggager 8B; walkto 1R; face 90; walknear 1R; await JumpAndSlide 1R; wait 6; hold Vertical 1 18")]
		[InlineData("EG06_CabinSmoke", 6, "wait 5.5; await FastenSeatBelt; wait 20; await TakeAndWearOxygenMask; wait 50; await UnfastenSeatBelt; await StandUp; await StepOnAisle; wait 1.5; face 90; walkx 0; face 180; walkto LeftOverwing1; await ReachAndExitDoorOnWings LeftOverwing1; await JumpDown LeftOverwing1; wait 4; hold Vertical 1 14")]
		public void UserWhoFollowsTheRightStepsCompletesTheLevelWithGoldAndItsRecord(string scene, int levelNum, string commands) {
			using (var play = new Play()) {
				// The level's card is unlocked by the levels before it; the menu's loading screen continues to it.
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				PlayerPrefs.SetInt("TutorialPlayed", levelNum > 0 ? 1 : 0);
				for (int i = 1; i < levelNum; i++)
					PlayerPrefs.SetString("LV" + i + "BestScoreWings", "Gold");
				play.Session.Start("EG_Menu_Mobile");
				Play(play, "wait 0.5; tap PlayButton; tap Point" + levelNum + "; touch Level_0" + levelNum + "; wait 1; tap ContinueToScene; wait 1");
				Assert.Equal(scene, play.Scene);
				Play(play, commands);
				Assert.True(play.UntilGameTime(() => play.Scene == "EG_Debriefing_Mobile", 5));

				EvacGameLogger logger = EvacGameLogger.loggerInstance;
				Assert.Equal(levelNum, logger.levelNum);
				Assert.True(logger.isCompleted);
				Assert.Equal("Gold", logger.currentBadge);
				Assert.Equal((int)logger.playSeconds, logger.timeScore);
				Assert.Equal("Gold", PlayerPrefs.GetString("LV" + levelNum + "BestScoreWings"));
				Assert.Equal(logger.timeScore, PlayerPrefs.GetInt("LV" + levelNum + "BestTimeScore"));
				// Finishing the tutorial unlocks the first level's card.
				Assert.Equal(1, PlayerPrefs.GetInt("TutorialPlayed", 0));

				// Forward through the debriefing's pages (and level 2's rating request) back to the menu, which
				// opens on the next level's card, unlocked, and ends the level's logger.
				Play(play, "tap ForwardPressed; wait 1; tap ForwardPressed; wait 0.5" + (levelNum == 2 ? "; tap ForwardPressed" : "") + "; wait 2");
				Assert.Equal("EG_Menu_Mobile", play.Scene);
				Assert.Equal("Radio_Active", GameObject.Find("GUI/Levels/PointsPanel/Point" + (levelNum + 1)).GetComponent<UnityEngine.UI.Image>().sprite.name);
				Assert.NotNull(GameObject.Find("GUI/Levels/LevelPanel/Level_0" + (levelNum + 1) + "/Base/Unlocked"));
				Assert.Null(GameObject.Find("Logger"));
			}
		}

		[Theory]
		[InlineData("EG03_AFatalEncounter", "await FastenSeatBelt; wait 50; await UnfastenSeatBelt; await StandUp; await StepOnAisle; wait 1.5; face 180", "LuggagerL", "LuggagerLBlock", "4L")]
		[InlineData("EG05_RejectedTakeOff", "wait 5.5; await FastenSeatBelt; wait 60; await UnfastenSeatBelt; await StandUp; await SideStep Left; await StepOnAisle; wait 1.5", "Luggager 14C", "LeftOverwing1", "LeftOverwing1")]
		public void LuggagerLeftUnwarnedEndsInItsFatalErrorAndRewindWarnedLetsTheUserBy(string scene, string toTheAisle, string name, string pastIt, string further) {
			using (var play = new Play()) {
				play.Session.Start(scene);
				Play(play, toTheAisle);
				Transform user = UnityEngine.Object.FindObjectOfType<UserPassenger>().transform, luggager = GameObject.Find(name).transform;
				Assert.True(play.UntilGameTime(() => luggager.GetComponent<Passenger>().hasLuggage, 20));
				// Walking on past the luggager holding its bag, without a word.
				Func<EvacGameFatalErrorLogEvent[]> fatal = () => EvacGameLogger.loggerInstance.eventList.OfType<EvacGameFatalErrorLogEvent>().ToArray();
				Transform past = GameObject.Find(pastIt).transform;
				play.WalkUntil(() => fatal().Length > 0 || Math.Abs(user.position.z - past.position.z) < 0.1f);
				Assert.True(play.UntilGameTime(() => fatal().Length > 0, 10));
				Assert.Equal(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager, fatal().Single().errorCause);
				// The rewind lines the user up behind the luggager, on its aisle (from where the luggager walks on).
				bool linedUp = false;
				Assert.True(play.UntilGameTime(() => {
					linedUp |= Math.Abs(luggager.position.x - user.position.x) < 0.01f && Utils.FloorDistance(user.position, luggager.position) is float d && d > 0.5f && d < 2f;
					return SimulationManager.simulationManagerInstance.simulationClockSpeed > 0f;
				}, 30));
				Assert.True(linedUp);
				Assert.Contains(play.Output, l => l.StartsWith("[screen] GameOverText: "));

				Play(play, "warn " + name + "; walkto " + further);
				Assert.Single(fatal());
				// EG05's follower, sent on with the rewind, queues behind the user rather than walking through.
				if (GameObject.Find("Follower 18B") is GameObject follower)
					Assert.True(follower.transform.position.z < user.position.z);
			}
		}

		[Fact]
		public void UserWhoChoosesTheOverwingExitHalfAMetrePastItsRowTurnsBackAndGetsOutOntoTheWing() {
			using (var play = new Play()) {
				play.Session.Start("EG06_CabinSmoke");
				Play(play, "wait 5.5; await FastenSeatBelt; wait 20; await TakeAndWearOxygenMask; wait 50; await UnfastenSeatBelt; await StandUp; await StepOnAisle; wait 1.5; face 90; walkx 0; face 180; walkto LeftOverwing1");
				Transform user = UnityEngine.Object.FindObjectOfType<UserPassenger>().transform;
				float exitZ = GameObject.Find("LeftOverwing1").transform.position.z;
				play.WalkUntil(() => user.position.z < exitZ - 0.5f);
				// The way to the exit turns back more than the walk turns while going: the user turns on the spot first.
				Play(play, "await ReachAndExitDoorOnWings LeftOverwing1; await JumpDown LeftOverwing1");
			}
		}

		[Theory]
		[InlineData("EG02_UnplannedDitching_A320", EvacGameErrorManager.FatalErrorCause.NoSeatBelt, 45, 40)]
		[InlineData("EG03_AFatalEncounter", EvacGameErrorManager.FatalErrorCause.NoSeatBeltTaxi, 57, 21)]
		[InlineData("EG04_Survivor", EvacGameErrorManager.FatalErrorCause.NoOxygenMask, 33, 24)]
		[InlineData("EG05_RejectedTakeOff", EvacGameErrorManager.FatalErrorCause.NoSeatBeltTakeOff, 58, 35)]
		[InlineData("EG06_CabinSmoke", EvacGameErrorManager.FatalErrorCause.NoOxygenMask, 33, 23)]
		public void UserWhoDoesNothingMeetsTheFirstTimedFatalErrorAndIsRewound(string scene, EvacGameErrorManager.FatalErrorCause cause, double at, double rewoundTo) {
			using (var play = new Play()) {
				play.Session.Start(scene);
				Func<int> fatal = () => EvacGameLogger.loggerInstance.eventList.OfType<EvacGameFatalErrorLogEvent>().Count();
				Assert.True(play.UntilGameTime(() => fatal() > 0, 90));
				Assert.Equal(cause, EvacGameLogger.loggerInstance.eventList.OfType<EvacGameFatalErrorLogEvent>().Single().errorCause);
				Assert.InRange(Clock(), at, at + 1);
				Assert.True(play.UntilGameTime(() => SimulationManager.simulationManagerInstance.simulationClockSpeed > 0f, 30));
				Assert.Contains(play.Output, l => l.StartsWith("[screen] GameOverText: "));
				Assert.InRange(Clock(), rewoundTo, rewoundTo + 1);
			}
		}
	}
}
