/*
 * Moves a seated person one seat sideways once that seat has been free for a short random delay:
 * to the right when target is "Right", to the left otherwise. Near the Player-tagged object, the
 * move is the SideStep animation started from a coroutine. Farther than noAnimDistance, the
 * animator is switched off and the transform is lerped to the new seat over one second. While the
 * seat is taken, the person idles, eases onto its current seat and may pass on unusable-exit
 * knowledge. The capsule radius is cut to 0.1 for the whole behaviour and restored on completion
 * or destruction.
 */
using System.Collections;
using UnityEngine;

public class SideStepBehavior : MelmevelBehavior
{
    private const float sideStepDuration = 1f;
    private bool completeAfterMoving;
    private Person person;
    private Animator myAnimator;
    private float movementDelay;
    private float timeSinceFree;
    private Transform nextSeatTransform;
    private bool useAnimation;
    private float movementTime;
    private float adjustmentTime;
    private Vector3 startPosition;
    private Quaternion startRotation;
    private float adjustmentMultiplier;
    private bool animationRequested;
    private CapsuleCollider myCapsuleCollider;
    private float originalRadius;

    // Use this for initialization.
    private void Start()
    {
        this.completed = false;
        this.completeAfterMoving = false;
        this.animationRequested = false;
        this.person = this.GetComponent<Person>();
        this.myAnimator = this.GetComponent<Animator>();

        this.movementDelay = Random.Range(0.05f, 0.1f);
        // The delay is 0.05 to 0.1 s, so 1/delay is 10 to 20 and the multiplier is always 5. The
        // seat adjustment therefore finishes in 0.2 s.
        this.adjustmentMultiplier = Mathf.Min(1f/this.movementDelay,5f);
        this.timeSinceFree = 0f;
        //Check if there is no need for animating this behavior. for the sake of performance
        Transform playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        float distanceToPlayer = Utils.FloorDistance(playerTransform.position, this.transform.position);
        // Distance is measured on the floor plane; a distance of exactly noAnimDistance still
        // animates.
        this.useAnimation = !(distanceToPlayer > SimulationManager.simulationManagerInstance.noAnimDistance);
        this.myAnimator.enabled = this.useAnimation;
        // -1 means no lerp is in progress, so the non-animated branch of Update keeps asking for a
        // seat.
        this.movementTime = -1f;
        this.startPosition = this.transform.position;
        this.startRotation = this.transform.rotation;
        this.adjustmentTime = 0f;

        myCapsuleCollider = GetComponent<CapsuleCollider>();
        originalRadius = myCapsuleCollider.radius;
        // A thin collider is used while shuffling between seats; the original radius is put back
        // in ChooseNextSeatOrComplete and SafelyDestroy.
        myCapsuleCollider.radius = 0.1f;
    }

    // Update is called once per frame.
    private void Update()
    {
        if (this.useAnimation)
        {
            // animationRequested stops repeated seat choices while the coroutine waits for the
            // idle state.
            if (!this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("SideStep" + this.target) && !this.myAnimator.IsInTransition(0) && !this.animationRequested) this.ChooseNextSeatOrComplete();
        }
        else
        {
            if (movementTime < 0) this.ChooseNextSeatOrComplete();
            else
            {
                this.movementTime -= Time.deltaTime;
                // t is (1 - movementTime) / 1, so 0.25 s left gives 0.75. Once movementTime goes
                // below 0, Lerp clamps to the seat and the next frame completes the behaviour.
                this.transform.position = Vector3.Lerp(this.startPosition, this.nextSeatTransform.position, (1f-this.movementTime)/sideStepDuration);
                this.transform.rotation = Quaternion.Lerp(this.startRotation, this.nextSeatTransform.rotation, (1f-this.movementTime)/sideStepDuration);
            }
        }
    }

    private void ChooseNextSeatOrComplete()
    {
        if (this.completeAfterMoving)
        {
            myCapsuleCollider.radius = originalRadius;
            this.completed = true;
        }
        else
        {
            Seat nextSeat;
            if (this.target == "Right") nextSeat = this.person.GetSeatOnRight();
            else nextSeat = this.person.GetSeatOnLeft();
            // If there is no seat on that side, nothing changes and the search repeats next frame.
            if (nextSeat == null)
            {
                return;
            }
            if (nextSeat.free)
            {
                // Counts time only on frames that find the seat free.
                this.timeSinceFree += Time.deltaTime;
                if (this.timeSinceFree >= this.movementDelay)
                {
                    if (this.useAnimation)
                    {
                        this.myAnimator.SetInteger("IdleVariant", 0);
                        this.animationRequested = true;
                        StartCoroutine(StartAnimation(nextSeat));
                    }
                    else
                    {
                        this.startPosition = this.transform.position;
                        this.movementTime = sideStepDuration;
                        this.completeAfterMoving = true;
                        // The seat is assigned as the lerp starts; animated moves assign it only
                        // after the trigger fires.
                        this.person.AssignSeat(nextSeat);
                        this.nextSeatTransform = nextSeat.gameObject.transform;
                    }
                }
                else this.AdjustPositionAndRotationOnSeat();
            }
            else
            {
                if (this.useAnimation) this.SetIdleVariant();
                this.AdjustPositionAndRotationOnSeat();

                // Only under SimulationManagerForMG: the Person found under the blocking seat is
                // told this person's unusable exits.
                if ((SimulationManager.simulationManagerInstance as SimulationManagerForMG) != null && person.unusableExits.Count > 0)
                {
                    nextSeat.gameObject.GetComponentInChildren<Person>().ListenUnusableExits(person.unusableExits);
                }
            }
        }
    }

    private void SetIdleVariant()
    {
        // Rolled again on every blocked frame: 20% each for variants 1 to 3 and 40% for normal
        // idle.
        int rnd = Random.Range(0, 100);
        if (rnd < 20) this.myAnimator.SetInteger("IdleVariant", 1); //Touch seat
        else if (rnd < 40) this.myAnimator.SetInteger("IdleVariant", 2); //Try to move
        else if (rnd < 60) this.myAnimator.SetInteger("IdleVariant", 3); //Hold neck
        else this.myAnimator.SetInteger("IdleVariant", -1); //Normal idle
    }

    private void AdjustPositionAndRotationOnSeat()
    {
        this.adjustmentTime += this.adjustmentMultiplier * Time.deltaTime;
        // Lerp clamps, so once adjustmentTime reaches 1 the person simply holds the seat's pose.
        this.transform.position = Vector3.Lerp(this.startPosition, this.person.GetCurrentSeat().gameObject.transform.position, this.adjustmentTime);
        this.transform.rotation = Quaternion.Lerp(this.startRotation, this.person.GetCurrentSeat().gameObject.transform.rotation, this.adjustmentTime);
    }

    public override void SafelyDestroy()
    {
        // Undoes the collider and idle changes if the behaviour is cut short.
        myCapsuleCollider.radius = originalRadius;
        if (this.useAnimation) this.myAnimator.SetInteger("IdleVariant", 0);
        base.SafelyDestroy();
    }

    private IEnumerator StartAnimation(Seat nextSeat)
    {
        // Triggering only from IdleOnSeatBlockStill keeps the side step from starting
        // mid-transition. completeAfterMoving makes the next idle check in Update complete the
        // behaviour instead of choosing again.
        while (!this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleOnSeatBlockStill"))
        {
            //Wait for any previous transitions to be done
            yield return null;
        }
        this.myAnimator.SetTrigger("SideStep" + this.target);
        this.completeAfterMoving = true;
        this.animationRequested = false;
        this.person.AssignSeat(nextSeat);
    }
}
