/*
 * Moves a passenger with a NavMeshAgent to the SafePlace child of the target object. The agent
 * plans the path, while Update sets its speed and overwrites its velocity each frame. Rotation
 * comes from root motion when the animator is on, or from the agent when a distant person's
 * animator is off. Large heading errors halt the agent for an on-the-spot turn. On arrival, or in
 * SafelyDestroy, the agent is disabled and the obstacle enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.UI;

public class MoveToSafePlaceOnWingsBehavior : MelmevelBehavior {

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
        // The obstacle stays off while the agent moves and is switched on once the agent is
        // disabled, so the person only blocks others while stationary.
        obstacle.enabled = false;
        agent = ((NavMeshAgent)GetComponent("NavMeshAgent"));
        agent.updateRotation = false;
        agent.enabled = true;
        // Speed starts at 0 and is ramped up in Update.
        agent.speed = 0;

        myPassenger = ((Passenger)GetComponent("Passenger"));

        GameObject to = GameObject.Find(target);
        agent.SetDestination(to.transform.FindChild("SafePlace").position);
        animator = ((Animator)GetComponent("Animator"));
        animator.enabled = true;
        locomotion = new MelmevelLocomotion(animator);
    }

    void OnAnimatorMove () {
        // Only rotation is taken from root motion; position stays with the agent.
        transform.rotation = animator.rootRotation;
    }

    bool AgentDone() {
        // remainingDistance does not describe a path still being computed, so arrival is tested
        // only after pathPending clears.
        return !agent.pathPending && AgentStopping();
    }

    bool AgentStopping() {
        return agent.remainingDistance <= agent.stoppingDistance;
    }

    void Update() {
        // Disabling the agent here means this block runs once.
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
            // For a distant person the agent turns the body, because no root motion is applied
            // while the animator is off.
            agent.updateRotation = true;
            animator.enabled = false;
        } else {
            agent.updateRotation = false;
            animator.enabled = true;
        }

        // With luggage, speed has a floor of 0.3, gains 0.3 per second and is capped at 1. Without
        // luggage, the floor is 0.4, the gain 1.5 per second and the cap 3.5, which is reached
        // after about 2.1 s.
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
        // The desired direction is expressed in the body's frame. Atan2(x, z) in degrees is 0
        // straight ahead, positive to the right and ±180 behind. Example: a desire straight to the
        // right gives local (1,0,0), which is 90.
        Vector3 localVelocity = (Quaternion.Inverse(transform.rotation) * desiredVelocity.normalized).normalized;
        float angle = Mathf.Atan2(localVelocity.x, localVelocity.z) * 180.0f/ 3.14159f;

        // Above 1.6 m/s, only turns beyond 90 degrees halt the agent, and smaller turns are
        // steered with the angle. At lower speeds, turns beyond 40 halt it and walking uses no
        // turn.
        if(speed > 1.6f) {
            if (angle > 90 || angle < -90) {
                // Zeroing speed makes the next frame restart the ramp from its floor.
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

        // Writing velocity replaces the agent's own steering for this frame; it is zero during an
        // on-the-spot turn.
        agent.velocity = desiredVelocity;
    }

    void OnTriggerStay(Collider other) {
        NavMeshObstacle mnmo = ((NavMeshObstacle)other.GetComponent("NavMeshObstacle"));
        // Only objects whose NavMeshObstacle is enabled slow this agent, by 3 per second while
        // above 0.5.
        if(mnmo && mnmo.enabled) {
            if (agent.speed>0.5f) {
                agent.speed = agent.speed - 3f * Time.deltaTime;
            }
            // Each frame of contact grows stoppingDistance by its own size per second, up to the
            // touching distance of the two bodies, so a crowded passenger accepts stopping farther out.
            float reach = agent.radius + mnmo.radius;
            if (agent.stoppingDistance < reach) {
                agent.stoppingDistance = Mathf.Min(agent.stoppingDistance + agent.stoppingDistance*Time.deltaTime, reach);
            }
        }
    }

    public override void SafelyDestroy() {
        // Ends in the same arrived state as completion, without the radius changes.
        agent.enabled = false;
        obstacle.enabled = true;
        animator.enabled = true;
        locomotion.Stop();
        base.SafelyDestroy();
    }
}
