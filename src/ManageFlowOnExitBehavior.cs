/*
 * Stations a crew member at the CrewPlace child of the target object, then plays a looping voice
 * clip, chosen by the personalization's female flag, and a directing animation while the player is
 * near. For the first second, position and rotation are lerped to CrewPlace. After that, beyond
 * noAnimDistance (and outside a transition) the animator is frozen and the audio stopped. Within
 * that distance both are resumed, and a GoRight or GoLeft state is picked from the target's name
 * and the way the person faces. SafelyDestroy returns the animator to Locomotion.Idle and stops
 * the audio.
 */
using UnityEngine;

public class ManageFlowOnExitBehavior : MelmevelBehavior {

	Animator personAnimator;
    MelmevelLocomotion locomotion;
    Transform user;
    float timeFromStart;
    Transform initialTransform;
    Transform crewPlaceTransform;
    Transform crewHandleTransform;
    AudioSource myAudioSource;

    Person myPerson;
	void Start () {
		myPerson = GetComponent<Person>();
		personAnimator = GetComponent<Animator>();
		personAnimator.enabled = true;
		locomotion = new MelmevelLocomotion(personAnimator);
		user = GameObject.FindGameObjectWithTag("Player").transform;
		timeFromStart = 0f;
		initialTransform = transform;
		crewPlaceTransform = GameObject.Find(target).transform.FindChild("CrewPlace");
		crewHandleTransform = crewPlaceTransform.FindChild("CrewHandle");

        myAudioSource = GetComponent<AudioSource>();

        if(GetComponent<CrewPersonalizationManager>().female) {
            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/FlightAssistant/ManageFlowOnExitFemale");

        }
        else {
            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/FlightAssistant/ManageFlowOnExitMale");
        }

        myAudioSource.loop = true;
		
	}
    void Update() {

		if(timeFromStart > 1f) {
		    float playerDistance = Utils.FloorDistance(user.transform.position, transform.position);
			if(personAnimator.enabled && playerDistance > SimulationManager.simulationManagerInstance.noAnimDistance && !personAnimator.IsInTransition(0)) {
		       personAnimator.enabled = false;
		       myAudioSource.Stop();
		    }
		    // At exactly noAnimDistance neither branch runs, so the animator and audio keep their
		    // current state.
		    if(playerDistance < SimulationManager.simulationManagerInstance.noAnimDistance) {
		       if(!personAnimator.enabled) {
					personAnimator.enabled = true;
				}

				if(!myAudioSource.isPlaying) {
                    myAudioSource.Play();
                }

				// An L target while facing front, or an R target while facing back, gives GoRight.
				// For example, a name containing L but no R, facing back, matches neither clause
				// and gives GoLeft.
				if((target.Contains("L") && myPerson.IsFacedTowardsFront()) || (target.Contains("R") && !myPerson.IsFacedTowardsFront())) {
					personAnimator.Play("CrewSpecific.GoRight");
				}
				else {
					personAnimator.Play("CrewSpecific.GoLeft");
				}
			}

		    
			
		}
		else {
			transform.position = Vector3.Lerp(initialTransform.position, crewPlaceTransform.position, timeFromStart);
			transform.rotation = Quaternion.Lerp(initialTransform.rotation, crewPlaceTransform.rotation, timeFromStart);
			timeFromStart += Time.deltaTime;
            locomotion.Do(0f, 0f);
		}
    }

	public override void SafelyDestroy() {
        personAnimator.enabled = true;
		personAnimator.Play("Locomotion.Idle");
        myAudioSource.Stop();
		base.SafelyDestroy();
	}
}
