/*
 * Stands a seated person up after a random delay of 0.05 to 0.1 s. A fastened seat belt selects a
 * StandUpFastened trigger that leaves the person seated and plays a warning clip about 0.25 s
 * later. Otherwise, clearing Seated plays the seat-block or aisle stand-up, and the person is
 * marked not seated once the animator settles. Passengers are snapped back to their parent's
 * origin on completion, and SafelyDestroy applies the same reset if the behaviour ends early.
 */
using UnityEngine;

public class StandUpBehavior : MelmevelBehavior
{
    private bool completeAfterMoving;
    private Person myCharacter;
    private AudioSource myAudioSource;
    private bool hasClipToPlay;
    private Animator animator;
    private float movementDelay;
    private float timeSinceFree;
    private string animationName;

    // Use this for initialization.
    private void Start()
    {
        this.completed = false;
        this.completeAfterMoving = false;
        this.myCharacter = this.GetComponent<Person>();
        this.myAudioSource = this.GetComponent<AudioSource>();
        this.animator = this.GetComponent<Animator>();
        this.animator.enabled = true;
        this.movementDelay = Random.Range(0.05f, 0.1f);
        this.timeSinceFree = 0f;
        this.hasClipToPlay = false;
        if (this.myCharacter.hasSeatBeltFastened)
        {
            this.animationName = "StandUpFastened";
            if (this.myAudioSource)
            {
                this.myAudioSource.loop = false;
                this.myAudioSource.clip = Resources.Load<AudioClip>("Sounds/Passengers/WrongBehavior");
            }
        }
        else
        {
            if (this.animator.GetBool("OnSeatBlock")) this.animationName = "StandUpOnSeatBlock";
            else
            {
                this.animationName = "StandUpOnAisle";
                // Leaving from the aisle releases the seat at once, before any animation.
                this.myCharacter.AssignSeat(null);
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Counted from Start on every frame, so the delay and the clip timing share one clock.
        this.timeSinceFree += Time.deltaTime;
        if (!this.animator.GetCurrentAnimatorStateInfo(0).IsName(this.animationName) && !this.animator.IsInTransition(0))
        {
            if (this.completeAfterMoving)
            {
                if (!this.animationName.Equals("StandUpFastened")) this.myCharacter.isSeated = false;
                if (this.myCharacter is Passenger) // Revert the passengers to his original state
                {
                    this.transform.localPosition = Vector3.zero;
                    this.transform.localRotation = Quaternion.identity;
                }
                this.completed = true;
            }
            else if (this.timeSinceFree >= this.movementDelay)
            {
                if (this.animationName.Equals("StandUpFastened"))
                {
                    this.animator.SetTrigger("StandUpFastened");
                    this.hasClipToPlay = true;
                }
                else this.animator.SetBool("Seated", false);
                this.completeAfterMoving = true;
            }
        }
        else if (this.hasClipToPlay && this.timeSinceFree >= this.movementDelay+0.25f)
        {
            this.hasClipToPlay = false;
            if (this.myAudioSource) this.myAudioSource.Play();
        }
    }

    public override void SafelyDestroy()
    {
        if (!this.completed)
        {
            // A fastened person never stood, so Seated and isSeated are left alone.
            if (!this.animationName.Equals("StandUpFastened"))
            {
                this.animator.SetBool("Seated", false);
                this.myCharacter.isSeated = false;
            }
            if (this.myCharacter is Passenger) // Revert the passengers to his original state
            {
                this.transform.localPosition = Vector3.zero;
                this.transform.localRotation = Quaternion.identity;
            }
        }
        base.SafelyDestroy();
    }
}
