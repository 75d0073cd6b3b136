/*
 * Unfastens a seat belt after a short delay. Ordinary people wait a random 0.05 to 0.1 s, while
 * crew and the user passenger wait no time. Update adds time only while the Animator is outside
 * UnfastenSeatBelt and not in transition. It then fires the trigger once and completes on the next
 * frame that meets the same condition, clearing hasSeatBeltFastened.
 */
using UnityEngine;

public class UnfastenSeatBeltBehavior : MelmevelBehavior {

    private bool completeAfterMoving;
    private Person myCharacter;
    private Animator animator;
    private string direction;
    private int rayCastDirectionMultiplier;
    private float movementDelay;
    private float timeSinceFree;
    private AudioSource myAudioSource;
    private bool playedOnce;
    // Use this for initialization
    void Start()
    {
        completed = false;
        completeAfterMoving = false;
        myCharacter = GetComponent<Person>();
        animator = GetComponent<Animator>();
        animator.enabled = true;

        // The random delay staggers people; at 0.07 s and 60 fps, the trigger fires on the fifth
        // counted frame.
        movementDelay = UnityEngine.Random.Range(0.05f, 0.1f);
        timeSinceFree = 0;

        playedOnce = false;
		if (myCharacter is CrewMember)
		{
			movementDelay = 0;
			// For crew, looping is turned off on the existing source, but no clip is loaded or
			// played here.
			myAudioSource = GetComponent<AudioSource>();
            myAudioSource.loop = false;
		}
        else if (myCharacter is UserPassenger)
        {
            movementDelay = 0;
            myAudioSource = GetComponent<AudioSource>();
            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/Plane/SeatBeltsOpen");
            myAudioSource.loop = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The same condition gates both phases, so after the trigger, completeAfterMoving makes
        // the next qualifying frame finish the behaviour.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("UnfastenSeatBelt") && !animator.IsInTransition(0)) {
            if (completeAfterMoving) {
                myCharacter.hasSeatBeltFastened = false;
                completed = true;
            }
            else {
                timeSinceFree += Time.deltaTime;
                if (timeSinceFree >= movementDelay) {
                    animator.SetTrigger("UnfastenSeatBelt");
                    completeAfterMoving = true;
                    // playedOnce keeps the belt sound to a single play for the user passenger.
                    if (myCharacter is UserPassenger && !playedOnce) {
                        myAudioSource.Play();
                        playedOnce = true;
                    }
                }
            }
        }
        
    }
}
