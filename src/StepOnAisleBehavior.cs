/*
 * Steps a seated person sideways out of the seat row onto the aisle. The direction is "Right" when
 * the person sits on a left seat or a central seat nearer the right, and "Left" otherwise. When
 * the animator is settled, an active user passenger starts at once. Other people first need a free
 * nearby aisle and four clear rays; until then they idle on the seat and may warn neighbours about
 * unusable exits. StartMoving locks the aisle, places a step marker and runs a coroutine that
 * plays the side step into the aisle animation. When that animation ends, the marker and lock are
 * released, interaction returns and the behaviour completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class StepOnAisleBehavior : MelmevelBehavior
{
    private bool completeAfterMoving;
    private Person person;
    /// <summary>
    /// True while this behaviour holds the aisle lock and marker, so SafelyDestroy knows to release
    /// them.
    /// </summary>
    private bool freeAisleLock;
    private Animator myAnimator;
    private string direction;
    private int directionMultiplier;
    private string animationName;
    private NavMeshObstacle navMeshObstacle;
    private GameObject myCube;
    private float adjustmentTime;
    private Vector3 startPosition;
    private Quaternion startRotation;
    private UserControls myUserControls;
    /// <summary>
    /// Set while StartAnimation runs; Update does nothing meanwhile.
    /// </summary>
    private bool isStartingToMove;

    /// <summary>
    /// Records which branch Update last took: start moving, stop by ray or stop by aisle.
    /// </summary>
    public string debugString;
    /// <summary>
    /// Time since the last unusable-exit warning; warnings go out at most about every 0.5 s.
    /// </summary>
    private float warnTimer;
    private const float warnMaxTime = 0.5f;

    private void Start()
    {
        this.completed = false;
        this.completeAfterMoving = false;
        this.freeAisleLock = false;
        this.isStartingToMove = false;
        this.navMeshObstacle = this.GetComponent<NavMeshObstacle>();
        this.person = this.GetComponent<Person>();
        if (this.person is UserPassenger)
        {
            this.myUserControls = this.GetComponent<UserControls>();
            if (this.myUserControls.enabled) this.myUserControls.DisableInteraction(false);
        }
        this.myAnimator = this.GetComponent<Animator>();
        this.myAnimator.enabled = true;
        if (this.person.IsOnLeftSeat() || this.person.IsOnCentralSeatCloserToRight())
        {
            this.direction = "Right";
            this.directionMultiplier = 1;
        }
        else
        {
            this.direction = "Left";
            this.directionMultiplier = -1;
        }
        // A person on a left seat with target "Backward" plays StepOnRightAisleBackFacing; any
        // other target gives the FrontFacing variant.
        if (this.target == "Backward") this.animationName = "StepOn" + this.direction + "AisleBackFacing";
        else this.animationName = "StepOn" + this.direction + "AisleFrontFacing";
        this.startPosition = this.transform.position;
        this.startRotation = this.transform.rotation;
        this.adjustmentTime = 0f;
    }

    private void Update()
    {
        if (!this.isStartingToMove)
        {
            if (!this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName) && !this.myAnimator.IsInTransition(0))
            {
                if (this.completeAfterMoving)
                {
                    if (this.person is UserPassenger && this.myUserControls.enabled) this.myUserControls.EnableInteraction();
                    
                    Destroy(this.myCube);
                    this.person.UnLockAisle();
                    this.freeAisleLock = false;
                    
                    this.completed = true;
                }
                else
                {
                    //At this point, the animation of SideSteping ended, so, the person is free to move forwards if possible, or to stop on the seat.

                    //Deactivate automatic movement during simulation for the sake of separation of concerns and easing compatibility with scenario creator
                    UserPassenger user = person as UserPassenger;
                    // A user passenger not in passive mode skips the aisle and ray checks. For any
                    // other Person the cast yields null, so the checks apply.
                    if (user && !user.passiveMode)
                    {
                        StartMoving();
                    }
                    else
                    {
                        if (this.person.IsNearbyAisleFree())
                        {
                            //Check if the person can move forwards
                            int layerPerson = 1 << LayerMask.NameToLayer("Person");
                            int layerPlayer = 1 << LayerMask.NameToLayer("Player");
                            int layerMask = layerPerson | layerPlayer;
                            // Four rays start 0.8 m up, at world z offsets 0.35, 0, -0.35 and
                            // -0.7, and each reaches 0.65 m along the step direction looking for
                            // people or the player. Any hit keeps the person seated.
                            if (!Physics.Raycast(transform.position + new Vector3(0, 0.8f, 0.35f), directionMultiplier * transform.right, 0.65f, layerMask) &&
                                !Physics.Raycast(transform.position + new Vector3(0, 0.8f, 0f), directionMultiplier * transform.right, 0.65f, layerMask) &&
                                !Physics.Raycast(transform.position + new Vector3(0, 0.8f, -0.35f), directionMultiplier * transform.right, 0.65f, layerMask) &&
                                !Physics.Raycast(transform.position + new Vector3(0, 0.8f, -0.7f), directionMultiplier * transform.right, 0.65f, layerMask))
                            {
                                debugString = "start moving";
                                StartMoving();
                            }
                            else
                            {
                                debugString = "stop by ray";
                                this.SetIdleVariant();
                                this.AdjustPositionAndRotationOnSeat();

                                if ((SimulationManager.simulationManagerInstance as SimulationManagerForMG) != null && person.unusableExits.Count > 0)
                                {
                                    WarnPersonNearbyAboutUnusableExits();
                                }
                            }
                        }
                        else
                        {
                            debugString = "stop by aisle";
                            this.SetIdleVariant();
                            this.AdjustPositionAndRotationOnSeat();

                            if ((SimulationManager.simulationManagerInstance as SimulationManagerForMG) != null && person.unusableExits.Count > 0)
                            {
                                WarnPersonNearbyAboutUnusableExits();
                            }
                        }
                    }
                    
                }
            }
        }
    }

    private void WarnPersonNearbyAboutUnusableExits()
    {
        if (warnTimer > warnMaxTime)
        {
            warnTimer = 0f;
            // The sphere has a 1 m radius and is centred 1 m above the person. Every collider with
            // a Person component hears this person's unusable exits; the local person shadows the
            // field.
            Collider[] colliders = Physics.OverlapSphere(this.transform.position + new Vector3(0, 1f, 0), 1f);
            foreach (Collider coll in colliders)
            {
                Person person = coll.GetComponent<Person>();
                if (person)
                    person.ListenUnusableExits(this.person.unusableExits);
            }
        }
        else warnTimer += Time.deltaTime;
    }

    private void SetIdleVariant()
    {
        int rnd = Random.Range(0, 100);
        // 20% touch seat, 15% try to move, 15% hold neck and 50% idle, rerolled on each blocked
        // frame.
        if (rnd < 20) this.myAnimator.SetInteger("IdleVariant", 1); //Touch seat
        else if (rnd < 35) this.myAnimator.SetInteger("IdleVariant", 2); //Try to move
        else if (rnd < 50) this.myAnimator.SetInteger("IdleVariant", 3); //Hold neck
        else this.myAnimator.SetInteger("IdleVariant", -1); //Stay idle
    }

    private void AdjustPositionAndRotationOnSeat()
    {
        // At one unit per second, the person reaches the current seat's pose after one second;
        // Lerp then clamps.
        this.adjustmentTime += Time.deltaTime;
        this.transform.position = Vector3.Lerp(this.startPosition, this.person.GetCurrentSeat().gameObject.transform.position, this.adjustmentTime);
        this.transform.rotation = Quaternion.Lerp(this.startRotation, this.person.GetCurrentSeat().gameObject.transform.rotation, this.adjustmentTime);
    }

    private void StartMoving()
    {
        this.isStartingToMove = true;
        this.freeAisleLock = true;
        this.person.LockNearbyAisle();
        GameObject marker = GameObject.Find("StepCube");
        // The marker is a clone of the StepCube object, placed 0.5 m toward the step along world x
        // and 1 m up, and kept under the template's parent.
        this.myCube = GameObject.Instantiate(marker, this.transform.position + new Vector3(this.directionMultiplier * 0.5f, 1, 0), new Quaternion(0, 0, 0, 0));
        this.myCube.transform.parent = marker.transform.parent;
        // The obstacle is switched on so agents avoid the stepping person.
        this.navMeshObstacle.enabled = true;
        if (this.target == "Backward") this.myAnimator.SetBool("Backwards", true);
        else this.myAnimator.SetBool("Backwards", false);
        this.myAnimator.SetInteger("IdleVariant", 0);
        StartCoroutine(StartAnimation());
    }

    private IEnumerator StartAnimation()
    {
        // Skips the wait when OnSeatBlock is already false.
        while (!this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleOnSeatBlockStill") && this.myAnimator.GetBool("OnSeatBlock"))
        {
            //Wait for any previous transitions to be done
            yield return null;
        }
        this.myAnimator.SetBool("OnSeatBlock", false);
        this.myAnimator.SetTrigger("SideStep" + this.direction);
        // Waits until the side step has led into the aisle state. Only then is the seat released
        // and completion armed, so Update's next settled frame outside that state finishes.
        while (!this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName(this.animationName))
        {
            //Wait for any previous transitions to be done
            yield return null;
        }
        this.isStartingToMove = false;
        this.person.AssignSeat(null);
        this.completeAfterMoving = true;
        this.myAnimator.SetInteger("IdleVariant", 0);
    }

    public override void SafelyDestroy()
    {
        this.myAnimator.SetInteger("IdleVariant", 0);
        if (this.freeAisleLock)
        {
            // If the behaviour stopped before reaching the aisle animation, the person still
            // leaves the seat block and its seat.
            if (!this.completeAfterMoving)
            {
                this.myAnimator.SetBool("OnSeatBlock", false);
                this.person.AssignSeat(null);
            }

            //If there is any person touching this cube, there might be some conflict
            Destroy(this.myCube);
            this.person.UnLockAisle();
        }
        // Gives control back only if completion did not.
        if (!this.completed && this.person is UserPassenger && this.myUserControls.enabled) this.myUserControls.EnableInteraction();
        base.SafelyDestroy();
    }
}
