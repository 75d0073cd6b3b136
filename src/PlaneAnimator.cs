/*
 * Animates the aircraft after touchdown by raising the ground plane toward the fuselage, so the
 * plane appears to settle or sink. Init caches named scene transforms and sets the gear pose, and
 * Update does nothing until StartAnimation sets the static flag. With damages, Update plays the
 * damage and gear-failure animations once. Without them, it breaks the gear on water or stops at
 * once on land. CompleteStop clears the flag, freezing the ground plane.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaneAnimator : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so the last PlaneAnimator to wake is the one the static BreakGear and the
	/// coroutines drive.
	/// </summary>
	public static PlaneAnimator instance;

	public Schemas.FlightPhaseType actualPhaseName = Schemas.FlightPhaseType.PostImpact;

	/// <summary>
	/// Runs from 0 to 1 as BreakGearAnim ramps it, and Update turns it into the ground plane
	/// height.
	/// </summary>
	private float yOffset = 0;
	public float realSpeed = 0;
	public static bool simulationStarted = false;

	[HideInInspector] public Transform fuselageBottomLevel;
	[HideInInspector] public Transform floorLevel;
	[HideInInspector] public Transform leftEngineBottomLevel;
	[HideInInspector] public Transform rightEngineBottomLevel;
	[HideInInspector] public Transform headBottomLevel;
	[HideInInspector] public Transform tailBottomLevel;
	[HideInInspector] public Transform leftWingBottomLevel;
	[HideInInspector] public Transform rightWingBottomLevel;
	[HideInInspector] public Transform rightRearGear;
	[HideInInspector] public Transform leftRearGear;
	[HideInInspector] public Transform noseGear;
	[HideInInspector] public Transform groundPlane;
	[HideInInspector] public Transform helixL;
	[HideInInspector] public Transform helixR;
	Vector3 leftEngineStartPos;
	Vector3 rightEngineStartPos;
	bool gearsBroken;

	bool firstPhase = true;
	float minFogDistance = 3000f;
	float maxFogDistance = 6000f;

	float maxAltitude = 600.0f;

	bool initialized = false;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Every name looked up here except GroundPlane must exist, because GetComponent is chained
	/// directly onto GameObject.Find.
	/// </summary>
	public void Init() {
		initialized = true;
		actualPhaseName = Schemas.FlightPhaseType.PostImpact;

		// The gear coroutine yields before touching any gear, so the gear transforms cached below
		// are already set when it runs. Deploy is a no-op at first because lastGearDirection
		// already equals 1.
		if (SimulationManager.simulationManagerInstance.evacuationIsOnWater) {
			RetractGears(true);
		} else {
			DeployGears(true);
		}

		fuselageBottomLevel = GameObject.Find ("FuselageBottomLevel").GetComponent<Transform>();
		floorLevel = GameObject.Find ("FloorLevel").GetComponent<Transform>();
		leftEngineBottomLevel = GameObject.Find("LeftEngineBottomLevel").GetComponent<Transform> ();
		rightEngineBottomLevel = GameObject.Find("RightEngineBottomLevel").GetComponent<Transform> ();
		// Snapshot of the undeformed engine positions; DeformEngine always offsets from these
		// rather than from the current position.
		leftEngineStartPos = leftEngineBottomLevel.position;
		rightEngineStartPos = rightEngineBottomLevel.position;

		headBottomLevel = GameObject.Find("HeadBottomLevel").GetComponent<Transform> ();
		tailBottomLevel = GameObject.Find("TailBottomLevel").GetComponent<Transform> ();

		leftWingBottomLevel = GameObject.Find("LeftWingBottomLevel").GetComponent<Transform> ();
		rightWingBottomLevel = GameObject.Find("RightWingBottomLevel").GetComponent<Transform> ();

		helixL = GameObject.Find ("Helix_L").GetComponent<Transform> ();
		helixR = GameObject.Find ("Helix_R").GetComponent<Transform> ();

		rightRearGear = GameObject.Find("RearGear_R").GetComponent<Transform> ();
		leftRearGear = GameObject.Find("RearGear_L").GetComponent<Transform> ();
		noseGear = GameObject.Find ("NoseGear").GetComponent<Transform> ();

		GameObject goGroundPlane = GameObject.Find ("GroundPlane");
		// Optional: without a ground plane, Update never moves the terrain.
		if(goGroundPlane) { groundPlane = GameObject.Find ("GroundPlane").GetComponent<Transform>(); }

		// Fog starts at half its scene end distance; the full value is kept as the maximum.
		minFogDistance = RenderSettings.fogEndDistance * 0.5f;
		maxFogDistance = RenderSettings.fogEndDistance;
		RenderSettings.fogEndDistance = minFogDistance;
	}

	// Update is called once per frame
	void Update () {

		if (!initialized) {
			return;
		}

		if (!simulationStarted) {
			return;
		}


		// damagesApplied makes the damage path start once, and GearFailureAnim then calls
		// CompleteStop about 2 s later.
		if (DamageManager.instance.HaveDamages ()) {
			if (!damagesApplied) {
				damagesApplied = true;
				ApplyDamages ();
			}
		} else {
			if (SimulationManager.simulationManagerInstance.evacuationIsOnWater) {
				// Exact equality works because BreakGearAnim clamps yOffset to 1. BreakGearAnim
				// sets gearsBroken before its first yield, so BreakGear starts only once.
				if (yOffset == 1) {
					CompleteStop ();
				} else {
					if (!gearsBroken) {
						BreakGear ();
					}
				}
			} else {
				CompleteStop ();
			}
		}

        // The smoothed yOffset scales a target height, and the ground is placed at the negation of
        // this offset. For example, with fuselage bottom y = -2 and yOffset 0.5, the ground sits
        // at 0.5 * -2 = -1, and it reaches -2 at yOffset 1.
        var planeOffset = -(Vector3.up * Mathf.SmoothStep(0, 1, yOffset) * 
                (SimulationManager.simulationManagerInstance.evacuationIsOnWater ? 
                    floorLevel.position.y - 0.5f  :
                    fuselageBottomLevel.position.y)
                );

        if (gearsBroken) {
			if (!SimulationManager.simulationManagerInstance.evacuationIsOnWater) {
				// Clamped 0..1 by how far the ground has risen from the engine's start height to
				// the fuselage bottom. For example, with engine -3, fuselage -2 and ground -2.5,
				// the result is 0.5.
				float sgf = Mathf.InverseLerp (leftEngineStartPos.y, fuselageBottomLevel.position.y, groundPlane.position.y);
				DeformEngine (sgf);
				DeformGears (Mathf.SmoothStep(0, 1, yOffset));
			} else {
				// On water the gear is hidden instead of being deformed.
				leftRearGear.gameObject.SetActive (false);
				rightRearGear.gameObject.SetActive (false);
				noseGear.gameObject.SetActive (false);
			}
		}

		if (groundPlane) {
			groundPlane.position = -planeOffset;
			// The TerrainAttachedObjects object is looked up every frame and kept at the ground
			// plane's position.
			GameObject.Find("TerrainAttachedObjects").transform.position = groundPlane.position;
		}
	}

	public static void StartAnimation() {
		simulationStarted = true;
	}

	public static void BreakGear() {
		instance.StartCoroutine (instance.BreakGearAnim ());
	}

	public void DeployGears(bool immediate = false, float delay = 0f) {
		StartCoroutine (MoveGears (1, immediate, delay));
	}

	public void RetractGears(bool immediate = false, float delay = 0f) {
		StartCoroutine (MoveGears (-1, immediate, delay));
	}

	int lastGearDirection = 1;
	/// <summary>
	/// Waits delay seconds, then acts only if the direction differs from the last one and no move
	/// is running; a rejected call is dropped, not queued. Angles are applied relative to the
	/// current rotations, so lastGearDirection keeps the same turn from stacking. The five
	/// transforms are each rear gear, its first child, and the nose gear.
	/// </summary>
	IEnumerator MoveGears(int direction = 1, bool immediate = false, float delay = 0) {
		float gearDeployDuration = 8f;
		float t;

		for (t = 0; t <= delay; t += Time.deltaTime) {
			yield return null;
		}

		if (lastGearDirection != direction && !inGearDeploy) {
			inGearDeploy = true;
			lastGearDirection = direction;
			Transform[] gears = new Transform[5];
			Quaternion[] originRot = new Quaternion[5];
			gears[0] = leftRearGear;
			gears[1] = leftRearGear.GetChild (0);
			gears[2] = rightRearGear;
			gears[3] = rightRearGear.GetChild (0);
			gears[4] = noseGear;
			Vector3[] axes = new Vector3[5] { Vector3.forward, Vector3.forward, Vector3.forward, Vector3.forward, Vector3.right };
			float[] orientation = new float[5] {
				-80 * direction,
				80 * direction,
				80 * direction,
				-80 * direction,
				110 * direction
			};
			for (int gear = 0; gear < gears.Length; gear++) {
				originRot[gear] = gears[gear].rotation;
			}
			if (!immediate) {
				// A step of deltaTime/8 makes the eased turn last about 8 seconds.
				for (t = 0; t < 1; t += Time.deltaTime / gearDeployDuration) {
					for (int gear = 0; gear < gears.Length; gear++) {
						gears [gear].rotation = Quaternion.AngleAxis (Mathf.SmoothStep (0, 1, t) * orientation [gear], axes [gear]) * originRot [gear];
					}
					yield return null;
				}
			}
			// The loop ends before t reaches 1, so the exact final angle is set here; immediate
			// moves skip straight to this.
			for (int gear = 0; gear < gears.Length; gear++) {
				gears [gear].rotation = Quaternion.AngleAxis (orientation [gear], axes [gear]) * originRot [gear];
			}
			inGearDeploy = false;
		}
		yield return null;
	}

	void DeformEngine(float alpha) {
		var newPos = leftEngineStartPos;
		// Each engine is kept no lower than the ground, slid forward by alpha units and pitched
		// down by up to 15 degrees.
		newPos.y = Mathf.Max(newPos.y, groundPlane.position.y);
		leftEngineBottomLevel.position = newPos + Vector3.forward * alpha;
		leftEngineBottomLevel.localRotation = Quaternion.AngleAxis (-15f * alpha, Vector3.right);
		var newPos2 = rightEngineStartPos;
		newPos2.y = Mathf.Max(newPos2.y, groundPlane.position.y);
		rightEngineBottomLevel.position = newPos2 + Vector3.forward * alpha;
		rightEngineBottomLevel.localRotation = Quaternion.AngleAxis (-15f * alpha, Vector3.right);
	}

	void DeformGears(float alpha) {
		// Each gear eases from its identity local rotation to a fixed collapsed pose as alpha goes
		// from 0 to 1.
		noseGear.localRotation = Quaternion.Lerp(Quaternion.identity, 
			Quaternion.AngleAxis (85f, Vector3.up) * Quaternion.AngleAxis (46.4f, Vector3.right), alpha);

		leftRearGear.localRotation = Quaternion.Lerp(Quaternion.identity,
			Quaternion.AngleAxis (66f, Vector3.up) * Quaternion.AngleAxis (50f, Vector3.right), alpha);

		rightRearGear.localRotation = Quaternion.Lerp(Quaternion.identity,
			Quaternion.AngleAxis (-66f, Vector3.up) * Quaternion.AngleAxis (50f, Vector3.right), alpha);
	}

	IEnumerator BreakGearAnim() {
		PlaneAnimator.instance.gearsBroken = true;
		// yOffset rises by deltaTime each frame, so the drop takes about one second.
		while (yOffset < 1) {
			yOffset += Time.deltaTime;
			yield return null;
		}
		yOffset = 1;
	}

	bool inGearDeploy = false;

	public Transform scrapL;
	public Transform scrapR;

    private bool damagesApplied;

	void ApplyDamages() {
		StartCoroutine(instance.ApplyDamagesAnim());
		StartCoroutine (GearFailureAnim ());
	}

	IEnumerator ApplyDamagesAnim() {
		// Start poses are captured once. Targets move the head forward 4, the tail back 15, and
		// each wing out 2 and back 1.
		var headBottomLevelIni = headBottomLevel.position;
		var headBottomLevelFin = headBottomLevelIni + Vector3.forward * 4f;

		var headBottomLevelRotIni = headBottomLevel.localRotation;
		var headBottomLevelRotFin = Quaternion.AngleAxis (30f, Vector3.forward) * Quaternion.AngleAxis (-5f, Vector3.up) * Quaternion.identity;

		var tailBottomLevelIni = tailBottomLevel.position;
		var tailBottomLevelFin = tailBottomLevelIni - Vector3.forward * 15f;

		var tailBottomLevelRotIni = tailBottomLevel.localRotation;
		var tailBottomLevelRotFin = Quaternion.AngleAxis (30f, Vector3.forward) * Quaternion.AngleAxis (-5f, Vector3.up) * Quaternion.identity;

		var leftWingBottomLevelIni = leftWingBottomLevel.position;
		var leftWingBottomLevelFin = leftWingBottomLevelIni + Vector3.left * 2f - Vector3.forward * 1f;

		var leftWingBottomLevelRotIni = leftWingBottomLevel.localRotation;
		var leftWingBottomLevelRotFin = Quaternion.identity;

		var rightWingBottomLevelIni = rightWingBottomLevel.position;
		var rightWingBottomLevelFin = rightWingBottomLevelIni + Vector3.right * 2f - Vector3.forward * 1f;

		var rightWingBottomLevelRotIni = rightWingBottomLevel.localRotation;
		var rightWingBottomLevelRotFin = Quaternion.identity;

        float t = 0;
        while (t < 1) {

			// Target heights are re-read each frame, so the pieces come to rest on the rising
			// ground plane.
			headBottomLevelFin.y = groundPlane.position.y;
			tailBottomLevelFin.y = groundPlane.position.y;
			leftWingBottomLevelFin.y = groundPlane.position.y;
			rightWingBottomLevelFin.y = groundPlane.position.y;

			if (DamageManager.instance.head) {
				headBottomLevel.position = Vector3.Lerp (headBottomLevelIni, headBottomLevelFin, Mathf.SmoothStep (0, 1, t));
				headBottomLevel.localRotation = Quaternion.Lerp (headBottomLevelRotIni, headBottomLevelRotFin, Mathf.SmoothStep (0, 1, t));
			}

			if (DamageManager.instance.tail) {
				tailBottomLevel.position = Vector3.Lerp (tailBottomLevelIni, tailBottomLevelFin, Mathf.SmoothStep (0, 1, t));
				tailBottomLevel.localRotation= Quaternion.Lerp (tailBottomLevelRotIni, tailBottomLevelRotFin, Mathf.SmoothStep (0, 1, t));
			}

			if (DamageManager.instance.leftWing) {
				leftWingBottomLevel.position = Vector3.Lerp (leftWingBottomLevelIni, leftWingBottomLevelFin, Mathf.SmoothStep (0, 1, t));
				leftWingBottomLevel.localRotation = Quaternion.Lerp (leftWingBottomLevelRotIni, leftWingBottomLevelRotFin, Mathf.SmoothStep (0, 1, t));
				// One Debris prefab is spawned per damaged wing and parented under the named wing
				// object at a fixed local offset.
				if (scrapL == null) {
					scrapL = (Instantiate (Resources.Load ("Prefabs/Debris")) as GameObject).GetComponent<Transform> ();
					scrapL.parent = GameObject.Find ("LeftOverwing1").transform;
					scrapL.localPosition = new Vector3 (1f, -0.5f, 1f);
					scrapL.localRotation = Quaternion.Euler (0f, 90f, 0f);
				}
			}

			if (DamageManager.instance.rightWing) {
				rightWingBottomLevel.position = Vector3.Lerp (rightWingBottomLevelIni, rightWingBottomLevelFin, Mathf.SmoothStep (0, 1, t));
				rightWingBottomLevel.localRotation = Quaternion.Lerp (rightWingBottomLevelRotIni, rightWingBottomLevelRotFin, Mathf.SmoothStep (0, 1, t));
				if (scrapR == null) {
					scrapR = (Instantiate (Resources.Load ("Prefabs/Debris")) as GameObject).GetComponent<Transform> ();
					scrapR.parent = GameObject.Find ("RightOverwing2").transform;
					scrapR.localPosition = new Vector3 (1f, -0.5f, 1f);
					scrapR.localRotation = Quaternion.Euler (0f, 90f, 0f);
				}
			}
			// Dividing by 3 makes the damage animation last about 3 seconds. CompleteStop ends the
			// ground motion after about 2 s, so the last second uses the stopped ground height.
			t += Time.deltaTime / 3f;
			yield return null;
		}
	}

	IEnumerator GearFailureAnim() {
		// Waits one frame, breaks the gear, which takes about 1 s, then waits 2 s in total before
		// stopping.
		yield return null;
		BreakGear ();
		yield return new WaitForSeconds (0.5f);
		yield return new WaitForSeconds (1.5f);
		CompleteStop ();
	}

	void CompleteStop() {
		// After this, Update returns early until StartAnimation sets the flag again.
		simulationStarted = false;
		actualPhaseName = Schemas.FlightPhaseType.PostImpact;
	}
}
