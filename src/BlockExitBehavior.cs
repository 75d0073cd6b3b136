/*
 * Makes a crew member hold a blocked-exit pose beside the exit named by target. For the first
 * second, Update turns the crew member from the rotation Start captured toward the exit's rotation
 * flipped half a turn, while raising the BlockedExit animator flag. After that, the animator and,
 * under SimulationManagerForMG, the looping voice clip are switched on or off by the player's
 * floor distance. Under that manager the exit is also added to the Person's unusableExits and,
 * about once a second, passed to every Person with a collider within adviceDistance. The boolean
 * condition or SafelyDestroy clears the flag and restores the radii.
 */
using UnityEngine;
using UnityEngine.AI;







public class BlockExitBehavior : MelmevelBehavior {

	
	Animator personAnimator;
    MelmevelLocomotion locomotion;
    Transform user;
    float timeFromStart;
    NavMeshObstacle obstacle;
    CapsuleCollider capsule;
    AudioSource myAudioSource;

	Quaternion initialRotation;
	Quaternion targetRotation;



    float originalCapsuleRadius;
    string currentClipPath;

    Person myPerson;
    /// <summary>
    /// Radius of the sphere, centred one unit above the crew member's origin, in which nearby
    /// people are told about unusable exits.
    /// </summary>
    private const float adviceDistance = 1.0f;

    // The manager may hand a clip to PlayClip in the frame the behaviour is added, before Start.
    void Awake() {
        myAudioSource = GetComponent<AudioSource>();
    }

	void Start () {
		completed = false;
		personAnimator = GetComponent<Animator>();
		personAnimator.enabled = true;
		locomotion = new MelmevelLocomotion(personAnimator);
		user = GameObject.FindGameObjectWithTag("Player").transform;
		timeFromStart = 0f;
		obstacle = GetComponent<NavMeshObstacle>();
		// The wider obstacle and capsule keep others clear of the crew member while blocking.
		// originalCapsuleRadius is saved first so that completion and SafelyDestroy can put it
		// back.
		obstacle.radius = 0.5f;
		capsule = GetComponent<CapsuleCollider>();
		originalCapsuleRadius = capsule.radius;
		capsule.radius = 0.6f;
        myAudioSource.clip = null;
        currentClipPath = string.Empty;


		initialRotation = transform.rotation;
		targetRotation = GameObject.Find(target).transform.rotation;
        // Turning the exit's orientation half a turn about the vertical axis makes the crew member
        // face opposite to the exit object.
        targetRotation = Quaternion.AngleAxis(180f,Vector3.up) * targetRotation;

        if(SimulationManager.simulationManagerInstance is SimulationManagerForMG) {
            myPerson = GetComponent<Person>();


            if(GetComponent<CrewPersonalizationManager>().female) {
                myAudioSource.clip = Resources.Load<AudioClip>("Sounds/FlightAssistant/BlockedExitFemale");

            }
            else {
                myAudioSource.clip = Resources.Load<AudioClip>("Sounds/FlightAssistant/BlockedExitMale");
            }

            // The Contains check keeps the exit from being listed twice when this behaviour starts
            // again for the same person.
            if(!myPerson.unusableExits.Contains(target)) {
                myPerson.unusableExits.Add(target);
            } 
        }
		
	}

    void Update() {

        // When the condition holds, the flag is cleared, the obstacle is narrowed to 0.2, the
        // capsule is restored and completed is raised; the distance logic below still runs in the
        // same frame.
        if(booleanConditionType != null && BooleanCondition.Evaluate(booleanConditionType, GetComponent<Person>(), target)) {
            personAnimator.enabled = true;
            personAnimator.SetBool("BlockedExit", false);
            obstacle.radius = 0.2f;
            capsule.radius = originalCapsuleRadius;
            completed = true;
        }

		if(timeFromStart >= 1f) {
		    float playerDistance = Utils.FloorDistance(user.transform.position, transform.position);
			// The IsInTransition guard lets a blend already under way finish before the animator
			// is frozen far from the player.
			if(personAnimator.enabled && playerDistance > SimulationManager.simulationManagerInstance.noAnimDistance && !personAnimator.IsInTransition(0)) {
		       personAnimator.enabled = false;
		    }
		    if(!personAnimator.enabled && playerDistance < SimulationManager.simulationManagerInstance.noAnimDistance) {
		       personAnimator.enabled = true;
		    }


            if(SimulationManager.simulationManagerInstance is SimulationManagerForMG) {

                // Audio follows the same distance rule as the animator, so the clip is heard only
                // while the player is within noAnimDistance.
                if(myAudioSource.isPlaying && playerDistance > SimulationManager.simulationManagerInstance.noAnimDistance && !personAnimator.IsInTransition(0)) {
                   myAudioSource.Stop();
                }
                if(!myAudioSource.isPlaying && playerDistance < SimulationManager.simulationManagerInstance.noAnimDistance) {
                   myAudioSource.Play();
                }


                // Here timeFromStart doubles as a repeat timer: past two seconds it broadcasts and
                // drops back to 1, so the advice goes out roughly once per second. Outside this
                // manager it stops growing once it reaches 1.
                if(timeFromStart > 2f)
                {
                    Collider[] hitColliders = Physics.OverlapSphere(transform.position + new Vector3(0, 1, 0), adviceDistance);
                    foreach (var hitCollider in hitColliders) {
                        Person hitPerson = hitCollider.GetComponent<Person>();
                        if(hitPerson) {
                            hitPerson.ListenUnusableExits(myPerson.unusableExits);
                        }
                    }

                    timeFromStart = 1f;
                }
                else {
                    timeFromStart += Time.deltaTime;
                }


            }




		}
		else {
			timeFromStart += Time.deltaTime;
			locomotion.Do(0f, 0f);
			// Quaternion.Lerp clamps t to 0..1, so at 0.5 s the rotation is halfway to
			// targetRotation and the turn ends as timeFromStart reaches 1.
			transform.rotation = Quaternion.Lerp(initialRotation, targetRotation, timeFromStart);
			if(!personAnimator.GetBool("BlockedExit")) {
				personAnimator.SetBool("BlockedExit", true);
			}
		}

    }

    /// <summary>
    /// An empty path only clears currentClipPath and turns looping off, so a clip already playing
    /// runs to its end. A non-empty path reloads and restarts only when the path or loop setting
    /// differs; repeating the same request just rewrites loop, without restarting the clip or its
    /// subtitle.
    /// </summary>
    public void PlayClip(string clipPath, bool loop, string mySubtitle) {

        if(clipPath.Equals(string.Empty)) {
            currentClipPath = string.Empty;
            myAudioSource.loop = false;
        }
        else {

            if(clipPath != currentClipPath || myAudioSource.loop != loop) { 
                myAudioSource.clip = Resources.Load<AudioClip>(clipPath);
                currentClipPath = clipPath;
                myAudioSource.Play();
                if(mySubtitle != null && mySubtitle != string.Empty && SubtitleManager.subtitleManagerInstance) {
                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle(mySubtitle);
                }
            }
            myAudioSource.loop = loop;
        }
    }

	/// <summary>
	/// Undoes what the blocking pose changed (animator back on, flag off, audio stopped, obstacle
	/// at 0.2, capsule at its saved radius) before the base teardown.
	/// </summary>
	public override void SafelyDestroy() {
        personAnimator.enabled = true;
		personAnimator.SetBool("BlockedExit", false);
        myAudioSource.Stop();
		obstacle.radius = 0.2f;
		capsule.radius = originalCapsuleRadius;
		base.SafelyDestroy();
	}
}
