/*
 * Moves a person with a NavMeshAgent to the JumpPlace child of the target object. The agent plans
 * the path while Update ramps its speed and overwrites its velocity every frame. Rotation comes
 * from root motion while the animator runs, or from the agent when a distant person's animator is
 * off. Headings too far off halt the agent and turn the body in place first. On arrival or
 * SafelyDestroy, the agent is switched off and the obstacle on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.UI;

public class MoveToWingJumpPlaceBehavior : MelmevelBehavior {

    private NavMeshAgent agent;
    private NavMeshObstacle                                obstacle;
    private Animator animator;
    private MelmevelLocomotion locomotion;
    private Vector3                                        desiredVelocity;
    private Transform user;

    private void Start() {
        user = GameObject.FindGameObjectWithTag("Player").transform;
        obstacle = ((NavMeshObstacle)GetComponent("NavMeshObstacle"));
        // Kept off during the walk and enabled only after the agent is disabled.
        obstacle.enabled = false;
        agent = ((NavMeshAgent)GetComponent("NavMeshAgent"));
        agent.updateRotation = false;
        agent.enabled = true;
        agent.speed = 0;

        GameObject to = GameObject.Find(target);
        agent.SetDestination(to.transform.FindChild("JumpPlace").position);
        animator = ((Animator)GetComponent("Animator"));
        animator.enabled = true;
        locomotion = new MelmevelLocomotion(animator);
    }

    void OnAnimatorMove () {
        // Position is left to the agent; root motion supplies only the facing.
        transform.rotation = animator.rootRotation;
    }

    bool AgentDone() {
        // Waits for path computation before trusting remainingDistance.
        return !agent.pathPending && AgentStopping();
    }

    bool AgentStopping() {
        return agent.remainingDistance <= agent.stoppingDistance;
    }

    void Update() {
        // The agent.enabled check makes this arrival block run a single time.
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
            // With the animator off there is no root rotation, so the agent is allowed to turn the
            // body.
            agent.updateRotation = true;
            animator.enabled = false;
        } else {
            agent.updateRotation = false;
            animator.enabled = true;
        }

        // There is no luggage case here. Speed has a floor of 0.4, gains 1.5 per second and is
        // capped at 3.5. Example: from 0 at 50 fps, the first frame gives 0.43.
        agent.speed = Mathf.Max(agent.speed, 0.4f);
            agent.speed = agent.speed + 1.5f * Time.deltaTime;
            agent.speed = Mathf.Min(agent.speed, 3.5f);

        desiredVelocity = agent.desiredVelocity;
        float speed = desiredVelocity.magnitude;
        Vector3 localVelocity = (Quaternion.Inverse(transform.rotation) * desiredVelocity.normalized).normalized;
        // The angle is in degrees relative to the facing: 0 ahead, positive right, ±180 behind.
        float angle = Mathf.Atan2(localVelocity.x, localVelocity.z) * 180.0f/ 3.14159f;

        // Fast movement tolerates up to 90 degrees and steers with the angle. Slower movement
        // halts beyond 40 and otherwise walks straight.
        if(speed > 1.6f) {
            if (angle > 90 || angle < -90) {
                // Zero speed here restarts the ramp from 0.4 next frame.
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

        // Overrides the agent's own velocity; it is zero during a halted turn.
        agent.velocity = desiredVelocity;
    }

    void OnTriggerStay(Collider other) {
        NavMeshObstacle mnmo = ((NavMeshObstacle)other.GetComponent("NavMeshObstacle"));
        if(mnmo && mnmo.enabled) {
            if (agent.speed>0.5f) {
                agent.speed = agent.speed - 3f * Time.deltaTime;
            }
            // While touching an enabled obstacle, stoppingDistance grows by its own value per
            // second, up to 0.5. Example: 0.2 at 50 fps grows by 0.004 per frame. Touching also
            // trims speed by 3 per second while above 0.5.
            agent.stoppingDistance = Mathf.Min(agent.stoppingDistance + agent.stoppingDistance*Time.deltaTime, 0.5f);
        }
    }

    public override void SafelyDestroy() {
        // Leaves the same arrived state as completion, but without resizing the obstacle and
        // capsule.
        agent.enabled = false;
        obstacle.enabled = true;
        animator.enabled = true;
        locomotion.Stop();
        base.SafelyDestroy();
    }
}
