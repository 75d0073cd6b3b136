/*
 * Plays level EG01 through a Play host: each test starts the scene, advances game time, taps or
 * chooses behaviours, then reads the shared singletons (the simulation manager, EvacGameLogger,
 * BehaviorManager) and the host's output lines. Clock, Fatal and Offered are read-only probes the
 * tests poll between steps, so nothing here changes the game except the explicit commands. Each
 * test owns its Play and disposes it at the end, so PlayerPrefs and scene state set in one test
 * are not carried into the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Schemas;
using UnityEngine;
using Xunit;

namespace EvacGame.Tests {
	/// <summary>The level EG01_Overrun_777 played through the host, and the rules it rests on.</summary>
	public class LevelTests {
		/// <summary>
		/// Scene name passed to Session.Start by every test that plays the level.
		/// </summary>
		private const string Level = "EG01_Overrun_777";

		/// <summary>
		/// Casts the shared simulation manager to this level's subclass; valid only once the level
		/// has started, otherwise the cast fails.
		/// </summary>
		private static SMFor777OverrunEG5 Manager {
			get { return (SMFor777OverrunEG5)SimulationManager.simulationManagerInstance; }
		}

		/// <summary>Scenario seconds since the level's first flight phase.</summary>
		private static double Clock() {
			// Reads the private currentTime and initialTime fields by reflection; if either is
			// renamed GetField returns null and GetValue then throws. Example: current 10:00:45
			// minus initial 10:00:00 gives 45 s.
			FieldInfo current = typeof(SimulationManager).GetField("currentTime", BindingFlags.Instance | BindingFlags.NonPublic);
			FieldInfo initial = typeof(SimulationManager).GetField("initialTime", BindingFlags.Instance | BindingFlags.NonPublic);
			return ((DateTime)current.GetValue(Manager) - (DateTime)initial.GetValue(Manager)).TotalSeconds;
		}

		/// <summary>
		/// Counts logged fatal events of one cause; a rewind keeps earlier events, so the count
		/// shows whether a check fired again.
		/// </summary>
		private static int Fatal(EvacGameErrorManager.FatalErrorCause cause) {
			return EvacGameLogger.loggerInstance.eventList.OfType<EvacGameFatalErrorLogEvent>().Count(e => e.errorCause == cause);
		}

		/// <summary>
		/// True when the user's controls currently offer a behaviour with this name, whatever its
		/// target.
		/// </summary>
		private static bool Offered(string name) {
			return UnityEngine.Object.FindObjectOfType<UserControls>().GetOfferedBehaviors().Any(b => b.Name == name);
		}

		[Fact]
		public void LevelStartsWithItsScenarioPlaneAndPeopleAndAppliesTheTimeline() {
			using (var play = new Play()) {
				play.Session.Start(Level);
				play.Session.Wait(1f);
				Assert.Equal(6, Manager.passengers.Length);
				Assert.Equal("Boeing777", Manager.emergencyScenario.StaticData.MandatoryData.AircraftModel.ToString());
				Assert.Same(GameObject.Find("MaleUser").GetComponent<UserPassenger>(), Manager.userPassenger);
				Passenger nearby = Manager.passengers.Single(p => p.name == "Passenger nearby");
				// Assert.Equal uses Vector3.Equals, so the passenger must sit exactly on seat
				// B34's position, not merely near it.
				Assert.Equal(GameObject.Find("B34").transform.position, nearby.transform.position);
				Assert.All(Manager.passengers, p => Assert.NotNull(p.currentSeat.gameObject));
				Assert.Equal(new[] { "Flight Assistant 3L", "Flight Assistant 3R", "Flight Assistant 4R" }, Manager.crew.Select(c => c.name));
				Assert.Equal(10, Manager.doors.Length);

				// 20 s in: the belt announcement, the passengers' belt behaviour and the user's choices.
				Assert.True(play.UntilGameTime(() => Clock() > 21, 30));
				// The short wait after the clock passes 21 s gives the announcement time to reach
				// the host output.
				play.Session.Wait(0.2f);
				Assert.Contains("[sound] CabinSpeaker: CPT1", play.Output);
				Assert.Equal("InFlight_FastenSeatBelt", nearby.mainBehavior.behaviorName);
				Assert.True(Offered("FastenSeatBelt"));
			}
		}

		[Fact]
		public void UnbeltedUserDiesAtTheFirstCheckSeesTheTipAndIsRewoundToPlayAgain() {
			using (var play = new Play()) {
				play.Session.Start(Level);
				// Never fastening the belt, the first check fires between 45 and 46 scenario
				// seconds and freezes the clock at speed 0 until the game-over screen ends.
				Assert.True(play.UntilGameTime(() => Fatal(EvacGameErrorManager.FatalErrorCause.NoSeatBelt) == 1, 60));
				Assert.InRange(Clock(), 45, 46);
				Assert.Equal(0f, Manager.simulationClockSpeed);
				Assert.True(play.UntilGameTime(() => Manager.simulationClockSpeed > 0f, 30));
				Assert.Contains(play.Output, l => l.StartsWith("[screen] GameOverText: "));
				Assert.Contains("[screen] black", play.Output);
				// BackInTime put the clock 11 s before the check: fastening the belt now passes it.
				Assert.InRange(Clock(), 34, 35);
				Assert.True(play.Session.Choose("FastenSeatBelt"));
				// Running past 61 s with the count still 1 shows the rewound check at 45 s passed
				// once the belt was on.
				Assert.True(play.UntilGameTime(() => Clock() > 61, 40));
				Assert.Equal(1, Fatal(EvacGameErrorManager.FatalErrorCause.NoSeatBelt));
			}
		}

		[Fact]
		public void UserWhoBracesAndLeavesByDoor3CompletesWithScoreMedalAndRecord() {
			using (var play = new Play()) {
				// Subtitles are enabled so the luggage error shows the subtitle line asserted
				// below as well as its sound.
				PlayerPrefs.SetInt("UseSubtitles", 1);
				play.Session.Start(Level);
				// The telemetry store the start scene makes, as it does.
				UnityEngine.Object.Instantiate(Resources.Load("DBManager"));
				// Host commands; the waits add up, so the belt is fastened about 22 s in, the
				// brace comes about 72 s in and the unbrace about 96 s in.
				foreach (string line in new[] { "wait 22", "do FastenSeatBelt", "wait 50", "do Brace", "wait 24", "do Unbrace", "wait 2", "do UnfastenSeatBelt", "wait 2", "do StandUp", "wait 2", "do StepOnAisle", "wait 2", "do TakeLuggage", "wait 3" })
					play.Session.Run(line);
				// Taking the luggage is a non-fatal error, told by voice and subtitle.
				Assert.Contains("[sound] 2DSoundEvent: GP7", play.Output);
				Assert.Contains(play.Output, l => l.StartsWith("[screen] Subtitles: "));
				Assert.True(play.Session.Choose("DropLuggage"));
				play.Session.Wait(1f);
				// Heading 0 faces the front; the user walks forward until level with door 3L,
				// turns to 270 and walks to within 0.6 m of it.
				play.Face(Manager.userPassenger.transform, 0f);
				Transform door = GameObject.Find("3L").transform;
				play.WalkUntil(() => Manager.userPassenger.transform.position.z >= door.position.z);
				play.Face(Manager.userPassenger.transform, 270f);
				play.WalkUntil(() => Utils.FloorDistance(Manager.userPassenger.transform.position, door.position) < 0.6f);
				play.Session.Wait(1f);
				// The crew may have opened it already.
				if (play.Session.Choose("OpenFloorLevelDoor", "3L"))
					play.Session.Wait(4f);
				Assert.True(play.Session.Choose("JumpAndSlide", "3L"));
				Assert.True(play.UntilGameTime(() => Manager.userPassenger.currentLeafBehavior.Name == "Idle", 20));
				// Everyone sent out (all but the passenger nearby) has walked from the slides to the safe places.
				Assert.True(play.UntilGameTime(() => Manager.passengers.Where(p => p.name != "MaleUser" && p.name != "Passenger nearby").All(p => p.currentLeafBehavior.Name == "Idle" && Mathf.Abs(p.transform.position.x) > 20f), 40));
				play.WalkUntil(() => play.Scene == "EG_Debriefing_Mobile");

				EvacGameLogger logger = EvacGameLogger.loggerInstance;
				Assert.Equal("Silver", logger.currentBadge);
				// One non-fatal error was made, so the score is the whole seconds played plus one
				// penalty, which gives Silver instead of Gold.
				Assert.Equal((int)logger.playSeconds + EvacGameLogger.nonFatalPenality, logger.timeScore);
				Assert.Equal("Silver", PlayerPrefs.GetString("LV1BestScoreWings"));
				Assert.Equal(logger.timeScore, PlayerPrefs.GetInt("LV1BestTimeScore"));
				// The "EGSession" record, read back through DBManager's own decryption, with the medal and the error.
				Assert.True(play.Until(() => play.Records().Any(r => r.Contains("\"type\":\"EGSession\""))));
				string session = play.Records().Single(r => r.Contains("\"type\":\"EGSession\""));
				// The record stores the medal as a number, 2 here for the Silver above.
				Assert.Contains("\"Badge\":2", session);
				Assert.Contains("\"Cause\":\"TakenLuggage\"", session);
			}
		}

		[Fact]
		public void FingerLiftedInTheTopRightThirdSwapsTheFullScreenAndInsetCameras() {
			using (var play = new Play()) {
				play.Session.Start(Level);
				play.Session.Wait(0.5f);
				Camera top = GameObject.Find("TopCamera").GetComponent<Camera>();
				// A touch near the bottom-left leaves the top camera behind (depth 0); lifting
				// near the top-right corner brings it to depth 1 and moves its view to start at
				// two-thirds of the width, e.g. x 1280 on a 1920-pixel screen.
				play.Session.Run("touch 100 100");
				Assert.Equal(0f, top.depth);
				play.Session.Run(FormattableString.Invariant($"touch {Screen.width - 10} {Screen.height - 10}"));
				Assert.Equal(1f, top.depth);
				Assert.Equal(2f * Screen.width / 3f, top.pixelRect.x);
				Assert.Equal(0f, GameObject.Find("FrontDoorCamera").GetComponent<Camera>().depth);
			}
		}

		[Fact]
		public void WindowSeatPassengerSideStepsAlongItsRowIntoTheAisle() {
			using (var play = new Play()) {
				play.Session.Start(Level);
				play.Session.Wait(1f);
				// The window seat A38, near enough to the user to be animated, sent out as its timeline does later.
				Passenger window = Manager.passengers.Single(p => p.currentSeat.gameObject.name == "A38");
				// Forces the timeline's later exit command on the window passenger now, then
				// checks it ends up on exactly one aisle, within 5 cm of that aisle's x.
				window.SetTrackBehavior(new PersonBehaviorType { Name = "ExitPlane", Target = "3L" });
				Assert.True(play.UntilGameTime(() => window.currentLeafBehavior.Name == "MoveOnAisle", 10));
				Aisle aisle = Assert.Single(window.currentAisles);
				Assert.InRange(window.transform.position.x, aisle.transform.position.x - 0.05f, aisle.transform.position.x + 0.05f);
			}
		}

		[Fact]
		public void SavedLogScoresPenaltiesGivesTheMedalAndKeepsTheBest() {
			using (var play = new Play()) {
				// A standalone logger with levelNum 1, so SaveLog writes the LV1 best-score keys.
				EvacGameLogger logger = new GameObject("Logger", typeof(EvacGameLogger)).GetComponent<EvacGameLogger>();
				logger.levelNum = 1;
				var position = Vector3.zero;
				// Each case: the errors of one run, its medal, its score, then the best medal and time kept.
				Action<string, int, string, int> run = (badge, score, bestBadge, bestTime) => {
					// Each run fixes the play time at 100.5 s, which the score truncates to 100,
					// then clears the events so each case starts from only the events added before
					// it.
					logger.playSeconds = 100.5f;
					logger.SaveLog(true);
					Assert.Equal(badge, logger.currentBadge);
					Assert.Equal(score, logger.timeScore);
					Assert.Equal(bestBadge, PlayerPrefs.GetString("LV1BestScoreWings"));
					Assert.Equal(bestTime, PlayerPrefs.GetInt("LV1BestTimeScore"));
					logger.eventList.Clear();
				};
				logger.eventList.Add(new EvacGameNonFatalErrorLogEventType(DateTime.Now, position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
				logger.eventList.Add(new EvacGameNonFatalErrorLogEventType(DateTime.Now, position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
				logger.eventList.Add(new EvacGameNonFatalErrorLogEventType(DateTime.Now, position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
				// Three non-fatal errors: 100 + 3 × 5 = 115 and Bronze; one error (105) gives
				// Silver, none (100) gives Gold.
				run("Bronze", 115, "Bronze", 115);
				logger.eventList.Add(new EvacGameFatalErrorLogEvent(DateTime.Now, position, EvacGameErrorManager.FatalErrorCause.NoBrace));
				// A fatal error gives no medal, and the stored best stays Bronze at 115.
				run("None", 115, "Bronze", 115);
				logger.eventList.Add(new EvacGameNonFatalErrorLogEventType(DateTime.Now, position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
				run("Silver", 105, "Silver", 105);
				run("Gold", 100, "Gold", 100);
				logger.eventList.Add(new EvacGameNonFatalErrorLogEventType(DateTime.Now, position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
				// A worse later run does not replace the stored best: it stays Gold at 100.
				run("Silver", 105, "Gold", 100);
			}
		}

		/// <summary>
		/// Wraps a condition name into a leaf condition for the combinators below.
		/// </summary>
		private static AtomicBooleanConditionType Atom(AtomicBooleanConditionNameType name) {
			return new AtomicBooleanConditionType { Name = name };
		}

		[Fact]
		public void BooleanConditionCombinesNotAndOrOverThePersonAndTheExit() {
			using (var play = new Play()) {
				play.Session.Start(Level);
				play.Session.Wait(0.5f);
				UserPassenger user = Manager.userPassenger;
				// At the start the user is seated on the left and unbelted, and 3L is a
				// floor-level door on the left that is neither open nor already used for an exit.
				Assert.True(BooleanCondition.Evaluate(new NotBooleanConditionType { BooleanCondition = Atom(AtomicBooleanConditionNameType.SeatBeltFastened) }, user, "3L"));
				Assert.True(BooleanCondition.Evaluate(new AndBooleanConditionType { BooleanCondition = new BooleanConditionType[] { Atom(AtomicBooleanConditionNameType.PersonSeated), Atom(AtomicBooleanConditionNameType.PersonIsOnLeftSeats), Atom(AtomicBooleanConditionNameType.DoorIsFloorLevel) } }, user, "3L"));
				Assert.False(BooleanCondition.Evaluate(new AndBooleanConditionType { BooleanCondition = new BooleanConditionType[] { Atom(AtomicBooleanConditionNameType.AlwaysTrue), Atom(AtomicBooleanConditionNameType.ExitIsOnRight) } }, user, "3L"));
				Assert.True(BooleanCondition.Evaluate(new OrBooleanConditionType { BooleanCondition = new BooleanConditionType[] { Atom(AtomicBooleanConditionNameType.ExitIsOnRight), Atom(AtomicBooleanConditionNameType.ExitIsOnLeft) } }, user, "3L"));
				Assert.False(BooleanCondition.Evaluate(new OrBooleanConditionType { BooleanCondition = new BooleanConditionType[] { Atom(AtomicBooleanConditionNameType.DoorIsOpen), Atom(AtomicBooleanConditionNameType.PersonHasExited) } }, user, "3L"));
			}
		}

		[Fact]
		public void SequenceSkipsStepsWhoseConditionFailsAndChoiceTakesTheFirstThatHolds() {
			using (var play = new Play()) {
				play.Session.Start(Level);
				play.Session.Wait(0.5f);
				UserPassenger user = Manager.userPassenger;
				// Seated, unbelted, not bracing: leaving the seat starts by standing up.
				var leave = (UserSequenceBehavior)BehaviorManager.behaviorManagerInstance.InitializeUserBehavior(new PersonBehaviorType { Name = "LeaveSeat" });
				Assert.Equal("StandUp", leave.GetCurrentSubBehavior(user).name);
				user.hasSeatBeltFastened = true;
				leave = (UserSequenceBehavior)BehaviorManager.behaviorManagerInstance.InitializeUserBehavior(new PersonBehaviorType { Name = "LeaveSeat" });
				// With the belt flag set, successive calls step through the sequence:
				// UnfastenSeatBelt, then StandUp.
				Assert.Equal("UnfastenSeatBelt", leave.GetCurrentSubBehavior(user).name);
				Assert.Equal("StandUp", leave.GetCurrentSubBehavior(user).name);
				// A floor-level door: the first choice, with the parent's target; a choice is made once.
				var wayOut = (UserChoiceBehavior)BehaviorManager.behaviorManagerInstance.InitializeUserBehavior(new PersonBehaviorType { Name = "DoorWayOut", Target = "3L" });
				// The first alternative whose condition holds is chosen and inherits the parent's
				// target; a second call returns null because the choice is already made.
				UserBehavior chosen = wayOut.GetSubBehavior(user);
				Assert.Equal("FloorLevelDoorWayOut", chosen.name);
				Assert.Equal("3L", chosen.target);
				Assert.Null(wayOut.GetSubBehavior(user));
			}
		}
	}
}
