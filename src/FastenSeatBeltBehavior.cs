/*
 * Makes a seated person fasten their seat belt once. After a random delay of 0.05 to 0.1 seconds,
 * or none for the user passenger, the FastenSeatBelt trigger is set and the person is marked as
 * fastened. The behavior completes on the first frame after that animation and its transitions
 * have ended. For the user passenger, the seat belt clip plays together with the trigger.
 */
using UnityEngine;

public class FastenSeatBeltBehavior : MelmevelBehavior
{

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

        movementDelay = Random.Range(0.05f, 0.1f);
        timeSinceFree = 0;
        playedOnce = false; //To make sure the sound plays only once

        if (myCharacter is UserPassenger)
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
        // While the belt animation plays or any transition runs, neither the delay nor completion
        // advances.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("FastenSeatBelt") && !animator.IsInTransition(0))//Avoids wrong state bug
        {
            if (completeAfterMoving)
            {
                completed = true;
            }
            else
            {
                timeSinceFree += Time.deltaTime;

                if (timeSinceFree >= movementDelay)
                {
                    animator.SetTrigger("FastenSeatBelt");

                    completeAfterMoving = true;

                    if (myCharacter is UserPassenger && !playedOnce)
                    {
                        myAudioSource.Play();
                        playedOnce = true;
                    }
                    // The fastened flag is set when the animation is triggered, not when it ends.
                    myCharacter.hasSeatBeltFastened = true;
                }
            }
        }
    }
}
