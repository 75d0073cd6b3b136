/*
 * Walks a person to a free raft seat obtained from the Slide on the target object. Each frame it
 * re-picks a seat if the current one was taken, or belongs to the user and this is not the user.
 * It then faces the seat and ramps up speed. The speed either drives the locomotion animation or,
 * when the animator is off for distance, moves the transform directly. Root motion is applied in
 * OnAnimatorMove. The behavior completes within 0.1 m of the seat.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.UI;

public class MoveToSafePlaceOnRaftBehavior : MelmevelBehavior {

    private Animator animator;
    private MelmevelLocomotion locomotion;                  Transform user;
    private bool                                           onWings = false;
    public  RaftSeat                                       destinationSeat;
    private Slide                                          mySlide;
    private bool                                           isUser;
    private Passenger                                      myPassenger;
    /// <summary>
    /// Cached seat position, refreshed whenever a new seat is chosen.
    /// </summary>
    public  Vector3                                        destinationSeatPosition;
    /// <summary>
    /// Kept across frames so acceleration builds up; OnTriggerStay lowers it.
    /// </summary>
    public float                                           speed = 0f;

    private void Start() {
        user = GameObject.FindGameObjectWithTag("Player").transform;
        isUser = GetComponent<UserPassenger>() != null;
        GameObject to        = GameObject.Find(target);
        mySlide              = to.GetComponent<Slide>();
        destinationSeat      = mySlide.GetFirstFreeSeat(isUser);
        destinationSeatPosition = destinationSeat.myGameObject.transform.position;

        myPassenger         = GetComponent<Passenger>();

        animator = ((Animator)GetComponent("Animator"));
        animator.enabled = true;
        locomotion = new MelmevelLocomotion(animator);
    }

    void OnAnimatorMove () {
        transform.rotation = animator.rootRotation;
        transform.position = animator.rootPosition;
    }

    void Update() {
        if( (!destinationSeat.free) || (destinationSeat.occupiedByUser && !isUser)){
            destinationSeat = mySlide.GetFirstFreeSeat(isUser);
            destinationSeatPosition = destinationSeat.myGameObject.transform.position;
        } // if destseat isn't free anymore, find a new one

        Vector3 remaining = (destinationSeatPosition - transform.position);
        // The animator is re-enabled before stopping so the stop reaches the animation even for a
        // distant person.
        if( remaining.magnitude < 0.1f ){
            animator.enabled = true;
            locomotion.Stop();
            completed = true;
            return;
        } // if there are 10 cm left, close enough probably

        float distanceToUser = Utils.FloorDistance(user.position,transform.position);
        if (distanceToUser > SimulationManager.simulationManagerInstance.noAnimDistance && !animator.IsInTransition(0)) {
            animator.enabled = false;
        } else {
            animator.enabled = true;
        }

        // With luggage, speed has a floor of 0.3, gains 0.3 per second and is capped at 1. Without
        // luggage, the floor is 0.5, the gain 1.5 per second and the cap 2. Example: from 0 at 50
        // fps, the first frame gives 0.5 + 0.03 = 0.53.
        if(myPassenger && myPassenger.hasLuggage){
            speed = Mathf.Max(speed, 0.3f);
            speed = speed + 0.3f * Time.deltaTime;
            speed = Mathf.Min(speed, 1f);
        } else {
            // go slower on the raft
            speed = Mathf.Max(speed, 0.5f);
            speed = speed + 1.5f * Time.deltaTime;
            speed = Mathf.Min(speed, 2f);
        }

        // Within 0.75 m of the seat, speed is held at 1 or less.
        if( (destinationSeatPosition - transform.position).magnitude<0.75f ){
            speed = Mathf.Min(speed, 1f);
        }

        // LookAt also tilts toward the seat's height if it differs.
        transform.LookAt(destinationSeatPosition);

        if (animator.enabled) {
           locomotion.Do(speed, 0);
        } else {
           // move forward in the direction you're looking
           transform.position = transform.position + transform.forward * speed * Time.deltaTime;
        }
    }

    void OnTriggerStay(Collider other) {
        NavMeshObstacle mnmo = ((NavMeshObstacle)other.GetComponent("NavMeshObstacle"));
        // Speed drops by 3 per second, never below 0, while touching an enabled obstacle that is
        // nearer the seat on the floor plane than this person. Such an obstacle is someone ahead.
        if( speed > 0 && mnmo && mnmo.enabled &&
            Utils.FloorDistance(other.transform.position,destinationSeatPosition) <
            Utils.FloorDistance(transform.position,destinationSeatPosition) ){
            speed = Mathf.Max(0, speed - 3f*Time.deltaTime);
        } // if other is a passenger, try not to collide
    }

    public override void SafelyDestroy() {
        animator.enabled = true;
        locomotion.Stop();
        base.SafelyDestroy();
    }
}
