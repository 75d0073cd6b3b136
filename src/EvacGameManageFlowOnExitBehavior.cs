/*
 * Moves a crew member onto the CrewPlace child of the target object, then loops whatever clip
 * PlayClip last supplied. For the first second, position and rotation are lerped toward CrewPlace.
 * After that, the animator is switched off when the player's floor distance exceeds noAnimDistance
 * and no transition is running, and on otherwise. PlayClip only stores the clip, loop flag and
 * subtitle; Update starts playback and shows the subtitle each time it does.
 */
using UnityEngine;

public class EvacGameManageFlowOnExitBehavior : MelmevelBehavior {

	Animator personAnimator;
    MelmevelLocomotion locomotion;
    Transform user;
    float timeFromStart;
    Transform initialTransform;
    Transform crewPlaceTransform;
    Transform crewHandleTransform;
    AudioSource myAudioSource;

    Person myPerson;

	string mySubtitle;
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
        myAudioSource.clip = null;
        // Starting with no clip keeps Update from playing anything until PlayClip supplies one.
        myAudioSource.loop = true;
        myAudioSource.pitch = 1.0f;
        myAudioSource.minDistance = 3.5f;

		mySubtitle = string.Empty;

	}
    void Update() {

		if(timeFromStart > 1f) {
		    float playerDistance = Utils.FloorDistance(user.transform.position, transform.position);
			if(playerDistance > SimulationManager.simulationManagerInstance.noAnimDistance && !personAnimator.IsInTransition(0)) {
		       personAnimator.enabled = false;
		    }
		    else {
		       personAnimator.enabled = true;
		    }
			
		}
		else {
			transform.position = Vector3.Lerp(initialTransform.position, crewPlaceTransform.position, timeFromStart);
			transform.rotation = Quaternion.Lerp(initialTransform.rotation, crewPlaceTransform.rotation, timeFromStart);
			timeFromStart += Time.deltaTime;
            locomotion.Do(0f, 0f);
		}

        // Playback starts here rather than in PlayClip, and the subtitle is reshown on every
        // start. Once an empty PlayClip path turns loop off, this no longer restarts the clip
        // after it ends.
        if(!myAudioSource.isPlaying && myAudioSource.clip != null && myAudioSource.loop) {
            myAudioSource.Play();
            if(mySubtitle != null && mySubtitle != string.Empty && SubtitleManager.subtitleManagerInstance) {
                SubtitleManager.subtitleManagerInstance.StartNewSubtitle(mySubtitle);
            }
        }
    }

    public void PlayClip(string clipPath, string subtitle) {

        // An empty path leaves the clip and subtitle in place but turns looping off, so the clip
        // finishes and Update does not start it again.
        if(clipPath.Equals(string.Empty)) {
            myAudioSource.loop = false;
        }
        else {
            myAudioSource.clip = Resources.Load<AudioClip>(clipPath);
            myAudioSource.loop = true;
            mySubtitle = subtitle;
        }


	}
}
