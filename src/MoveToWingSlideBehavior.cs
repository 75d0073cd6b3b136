/*
 * Moves a passenger with a NavMeshAgent to the SlidePlace child of the target object. The agent
 * computes the path; Update ramps its speed by luggage and then overwrites its velocity each
 * frame. The body turns by root motion when animated, or by the agent when a distant person's
 * animator is off. Large heading errors make the agent halt for an in-place turn. Completion and
 * SafelyDestroy both disable the agent and enable the obstacle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.UI;

public class MoveToWingSlideBehavior : MelmevelBehavior {

    private NavMeshAgent agent;
    private NavMeshObstacle                                obstacle;
    private Animator animator;
    private MelmevelLocomotion locomotion;
    private Vector3                                        desiredVelocity;
    private Transform user;
    Passenger                                              myPassenger;

    private void Start() {
        user = GameObject.FindGameObjectWithTag("Player").transform;
        obstacle = ((NavMeshObstacle)GetComponent("NavMeshObstacle"));
        // The obstacle is off while walking and returns once the agent stops, so this person only
        // blocks others when parked.
        obstacle.enabled = false;
        agent = ((NavMeshAgent)GetComponent("NavMeshAgent"));
        agent.updateRotation = false;
        agent.enabled = true;
        // Starts from 0; the ramp in Update raises it.
        agent.speed = 0;

        myPassenger = ((Passenger)GetComponent("Passenger"));

        GameObject to = GameObject.Find(target);
        agent.SetDestination(to.transform.FindChild("SlidePlace").position);
        animator = ((Animator)GetComponent("Animator"));
        animator.enabled = true;
        locomotion = new MelmevelLocomotion(animator);
    }

    void OnAnimatorMove () {
        // Root motion is used only for facing; the agent keeps control of position.
        transform.rotation = animator.rootRotation;
    }

    bool AgentDone() {
        // Arrival is checked only after the path exists, since remainingDistance is not meaningful
        // while it is pending.
        return !agent.pathPending && AgentStopping();
    }

    bool AgentStopping() {
        return agent.remainingDistance <= agent.stoppingDistance;
    }

    void Update() {
        // Because the agent is switched off here, the completion block cannot repeat.
        if(agent.enabled && AgentDone()) {
            agent.enabled = false;
            obstacle.enabled = true;
            animator.enabled = true;
            locomotion.Stop();
            obstacle.radius = 0.3f;
            (GetComponent<Collider>() as CapsuleCollider).radius = 0.35f;
            completed = true;
            return;
        }

        float distanceToUser = Utils.FloorDistance(user.position,transform.position);
        if (distanceToUser > SimulationManager.simulationManagerInstance.noAnimDistance && !animator.IsInTransition(0)) {
            // Without the animator no root rotation arrives, so the agent takes over turning.
            agent.updateRotation = true;
            animator.enabled = false;
        } else {
            agent.updateRotation = false;
            animator.enabled = true;
        }

        // A passenger with luggage ramps from 0.3 at 0.3 per second to 1. Others ramp from 0.4 at
        // 1.5 per second to 3.5. Example: without luggage at 50 fps from 0, the first frame gives
        // 0.43.
        if(myPassenger && myPassenger.hasLuggage){
            agent.speed = Mathf.Max(agent.speed, 0.3f);
            agent.speed = agent.speed + 0.3f * Time.deltaTime;
            agent.speed = Mathf.Min(agent.speed, 1);
        } else {
            agent.speed = Mathf.Max(agent.speed, 0.4f);
            agent.speed = agent.speed + 1.5f * Time.deltaTime;
            agent.speed = Mathf.Min(agent.speed, 3.5f);
        }

        desiredVelocity = agent.desiredVelocity;
        float speed = desiredVelocity.magnitude;
        Vector3 localVelocity = (Quaternion.Inverse(transform.rotation) * desiredVelocity.normalized).normalized;
        // Degrees from the body's facing: 0 ahead, positive right, ±180 behind. A desire straight
        // behind gives about 180, which forces a halt.
        float angle = Mathf.Atan2(localVelocity.x, localVelocity.z) * 180.0f/ 3.14159f;

        // The halt threshold is 90 degrees above 1.6 m/s and 40 degrees below. Only the fast case
        // passes the angle into walking.
        if(speed > 1.6f) {
            if (angle > 90 || angle < -90) {
                // Zeroing speed restarts the ramp from its floor on the next frame.
                agent.speed = 0;
                desiredVelocity = Vector3.zero;
                if (animator.enabled) {
                    locomotion.Do(0, angle);
                } else {
                    //Almost immediate turn animation
                    transform.Rotate(new Vector3(0,angle,0));
                }
            } else if (animator.enabled) {
                locomotion.Do(speed, angle);
            }
        } else {
            if (angle > 40 || angle < -40) {
                agent.speed = 0;
                desiredVelocity = Vector3.zero;
                if (animator.enabled) {
                    locomotion.Do(0, angle);
                } else {
                    transform.Rotate(new Vector3(0,angle,0));
                }
            } else if (animator.enabled) {
                locomotion.Do(speed, 0);
            }
        }

        // Replaces the agent's own velocity; it is zero while turning in place.
        agent.velocity = desiredVelocity;
    }

    void OnTriggerStay(Collider other) {
        NavMeshObstacle mnmo = ((NavMeshObstacle)other.GetComponent("NavMeshObstacle"));
        if(mnmo && mnmo.enabled) {
            if (agent.speed>0.5f) {
                agent.speed = agent.speed - 3f * Time.deltaTime;
            }
            // Contact with an enabled obstacle grows stoppingDistance by its own size per second,
            // up to 1 m, and slows the agent by 3 per second while above 0.5. Example: 0.5 at 50
            // fps grows by 0.01 per frame.
            agent.stoppingDistance = Mathf.Min(agent.stoppingDistance + agent.stoppingDistance*Time.deltaTime, 1f);
        }
    }

    public override void SafelyDestroy() {
        // Same end state as arrival, without changing the obstacle or capsule radius.
        agent.enabled = false;
        obstacle.enabled = true;
        animator.enabled = true;
        locomotion.Stop();
        base.SafelyDestroy();
    }
}
