/*
 * Seats a person in a free seat on the raft of the slide named by target. Start locks the nearest
 * free seat and takes away user interaction. Whenever the animator is idle outside the SeatOnRaft
 * and TurnOnSpot states, Update calls RotateAndSeat until the person is parented to the seat and
 * the SeatOnRaft trigger fires. After that animation ends, the person is marked seated, leaves
 * navigation and the behaviour completes.
 */
using UnityEngine;
using UnityEngine.AI;

public class SeatOnRaftBehavior : MelmevelBehavior
{
    private bool completeAfterMoving;
    private Slide mySlide;
    private RaftSeat mySeat;
    private Animator myAnimator;
    private Person myPerson;
    private string animationName;
    private UserControls myUserControls;

    // Use this for initialization
    private void Start()
    {
        this.completed = false;
        this.completeAfterMoving = false;
        this.mySlide = GameObject.Find(this.target).GetComponent<Slide>();
        // May be null; RotateAndSeat then plays the seating animation where the person stands.
        this.mySeat = this.mySlide.GetAndLockCloserFreeSeat(this.transform.position);
        this.myAnimator = this.GetComponent<Animator>();
        this.myAnimator.enabled = true;
        this.myPerson = this.GetComponent<Person>();
        if (this.myPerson is UserPassenger)
        {
            this.myUserControls = this.GetComponent<UserControls>();
            if (this.myUserControls.enabled) this.myUserControls.DisableInteraction(false);
        }
        this.animationName = "SeatOnRaft";
    }

    // Update is called once per frame
    private void Update()
    {
        AnimatorStateInfo myAnimatorStateInfo = this.myAnimator.GetCurrentAnimatorStateInfo(0);
        if (!myAnimatorStateInfo.IsName(this.animationName))
        {
            // Turning and transitions must finish first, so each turn step is judged on a settled
            // pose.
            if (!this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("TurnOnSpot") && !this.myAnimator.IsInTransition(0))
            {
                if (this.completeAfterMoving)
                {
                    this.myPerson.isSeated = true;
                    this.GetComponent<NavMeshAgent>().enabled = false;
                    this.GetComponent<NavMeshObstacle>().enabled = false;
                    // A user passenger with enabled controls gets interaction back. Everyone else
                    // loses the capsule collider, including a user passenger whose controls are
                    // disabled.
                    if (this.myPerson is UserPassenger && this.myUserControls.enabled) this.myUserControls.EnableInteraction();
                    else this.GetComponent<CapsuleCollider>().enabled = false;
                    this.completed = true;
                }
                else
                {
                    this.RotateAndSeat();
                }
            }
        }
    }

    private void RotateAndSeat()
    {
        if (this.mySeat != null)
        {
            float angleBetweenEntranceAndSeat = Utils.FloorAngle(this.transform.rotation, this.mySeat.myGameObject.transform.rotation);
            // Beyond 40 degrees the angle goes to the Direction parameter, so 60 gives Direction
            // 60. Between 5 and 40, for example 20, the transform turns by that angle in one
            // frame. Within 5 degrees the person is snapped onto the seat.
            if (angleBetweenEntranceAndSeat > 40f || angleBetweenEntranceAndSeat < -40f)
            {
                this.myAnimator.SetFloat("Direction", angleBetweenEntranceAndSeat);
            }
            else if (angleBetweenEntranceAndSeat > 5f || angleBetweenEntranceAndSeat < -5f)
            {
                this.myAnimator.SetFloat("Direction", 0f);
                this.transform.Rotate(new Vector3(0, angleBetweenEntranceAndSeat, 0));
            }
            else
            {
                // Parenting keeps the person on the seat as the raft moves.
                this.transform.parent = this.mySeat.myGameObject.transform;
                this.transform.position = this.mySeat.myGameObject.transform.position;
                this.transform.rotation = this.mySeat.myGameObject.transform.rotation;

                this.myAnimator.SetFloat("Direction", 0f);
                this.myAnimator.SetTrigger(this.animationName);
                this.completeAfterMoving = true;
            }
        }
        else
        {
            this.myAnimator.SetFloat("Direction", 0f);
            this.myAnimator.SetTrigger(this.animationName);
            this.completeAfterMoving = true;
        }
    }

    public override void SafelyDestroy()
    {
        // Gives control back only if the behaviour did not already do so on completion.
        if (!this.completed && this.myPerson is UserPassenger && this.myUserControls.enabled) this.myUserControls.EnableInteraction();
        base.SafelyDestroy();
    }
}
