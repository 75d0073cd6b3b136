/*
 * Moves a person along an aisle to the "AislePlace" child of the object named by target, using a
 * NavMeshAgent for path and velocity and MelmevelLocomotion for animation. Update works as a small
 * state machine: it computes a path on one frame, applies it on the next, steers every frame after
 * that, and on arrival swaps the agent for a NavMeshObstacle and sets completed. Every half second
 * or more, DetectCollisions collects nearby users, passengers, crew members and step cubes with a
 * sphere overlap, and sets stopped when one of them is between this person and the destination.
 * While stopped, the person only turns toward the destination. Otherwise the agent's speed ramps
 * up to a cap that depends on luggage or an inflated life vest.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class MoveOnAisleBehavior : MelmevelBehavior
{
    // Declaration of variables
    public Transform currentDestination;
    /// <summary>
    /// Written by DetectCollisions at each detection and read by Update on every frame in between.
    /// </summary>
    public bool stopped;
    protected NavMeshAgent agent;
    protected NavMeshObstacle obstacle;
    protected Animator myAnimator;
    protected Person myPerson;
    protected Passenger myPassenger;
    protected MelmevelLocomotion locomotion;
    /// <summary>
    /// Seconds since the last DetectCollisions call; it is reset to zero when the path is applied
    /// and after each detection.
    /// </summary>
    protected float detectCollisionTime;
    public Transform user;
    /// <summary>
    /// True when the last detection touched a user who is standing or whose seat has row 0.
    /// </summary>
    public bool hitByUser;
    // List of collided objects
    protected List<Passenger> collidedPassengers;
    protected List<CrewMember> collidedCrewMembers;
    protected List<Transform> collidedStepCubes;
    public Transform targetDestination;
    /// <summary>
    /// Set by IsStoppedByPerson when two moving people each block the other; Update then shrinks
    /// the agent radius so they can pass.
    /// </summary>
    protected bool shouldReduceRadius;
    protected NavMeshPath path;
    /// <summary>
    /// True between CalculatePath and SetPath, which happen on consecutive frames.
    /// </summary>
    protected bool pathToApply;
    /// <summary>
    /// Copied into agent.velocity at the end of each steering frame; zero whenever the person is
    /// stopped or turning in place.
    /// </summary>
    protected Vector3 desiredVelocity;

    // Distances from which passengers stop
    protected float movingSphereSize;
    /// <summary>
    /// The stopped radius is larger, so a person who has stopped is released only once the blocker
    /// is further away than the distance that made it stop.
    /// </summary>
    protected float stoppedSphereSize;

    public Collider[] collidedObjects;

    protected virtual void Start()
    {
        user = GameObject.FindGameObjectWithTag("Player").transform;
        collidedPassengers = new List<Passenger>();
        collidedCrewMembers = new List<CrewMember>();
        collidedStepCubes = new List<Transform>();
        obstacle = GetComponent<NavMeshObstacle>();
        // The obstacle stays off while the agent moves; the two are swapped when the destination
        // is reached or SafelyDestroy runs.
        obstacle.enabled = false;
        myPerson = GetComponent<Person>();
        myPassenger = myPerson as Passenger;
        agent = GetComponent<NavMeshAgent>();
        agent.enabled = true;
        agent.radius = 0.2f;
        // Rotation comes from the animator's root rotation in OnAnimatorMove, or from the agent
        // itself when the animator is culled.
        agent.updateRotation = false;
        // Speed starts at zero and is ramped up each frame in Update's moving branch.
        agent.speed = 0.0f;
        // Requires an object named target with a child called "AislePlace"; otherwise
        // dereferencing the result of Find throws here.
        targetDestination = GameObject.Find(target).transform.FindChild("AislePlace").transform;
        path = new NavMeshPath();
        pathToApply = false;
        myAnimator = GetComponent<Animator>();
        myAnimator.enabled = true;
        myAnimator.SetBool("OnSeatBlock", false);
        myAnimator.SetInteger("IdleVariant", 0);
        locomotion = new MelmevelLocomotion(myAnimator);
        locomotion.Stop();
        detectCollisionTime = float.MaxValue;
        movingSphereSize = 0.25f;
        stoppedSphereSize = 0.4f;
    }

    protected virtual void Update()
    {
        float userDistance = Utils.FloorDistance(user.position, transform.position);
        // If targetDestination is null, Update stays in this branch on every frame and does
        // nothing else.
        if (currentDestination == null)
        {
            // We assign a new destination
            currentDestination = targetDestination;
            if (currentDestination != null)
            {
                agent.CalculatePath(currentDestination.position, path);
                pathToApply = true;
            }
        } else if (pathToApply)
        {
            // On the first frame we enable the agent to make simulation more frame independant
            agent.SetPath(path);
            pathToApply = false;
            myAnimator.enabled = true;
            detectCollisionTime = 0.0f;
            DetectCollisions();
        }
        else if (agent.enabled && AgentDone())
        {
			myAnimator.enabled = true;
            // We dont do it if agent is false because of crowd collision, to avoid behavior loop
            locomotion.Stop();
            // Radius and speed are reset and the agent is replaced by an obstacle, so other agents
            // path around the arrived person.
            agent.radius = 0.2f;
            agent.speed = 1.5f;
            agent.enabled = false;
            obstacle.enabled = true;
            myAnimator.SetInteger("IdleVariant", 0);
        	myAnimator.CrossFade("Locomotion.Idle", 0);
            completed = true;
        }
        else
        {
            detectCollisionTime += Time.deltaTime;
            // The interval is max(0.5, ln(userDistance) / noAnimDistance). For example, with
            // noAnimDistance 10 and the user 20 m away, ln 20 ≈ 3.0 gives 0.3, so the 0.5 s floor
            // applies. Distances under 1 m give a negative log, which the floor also absorbs.
            if (detectCollisionTime > Mathf.Max(0.5f, Mathf.Log(userDistance) / SimulationManager.simulationManagerInstance.noAnimDistance))
            {
                detectCollisionTime = 0.0f;
                DetectCollisions();
            }
            // The radius drops by 0.03 per frame down to about 0.05 so the agent can squeeze past.
            // The next DetectCollisions call restores it to 0.2.
            if (shouldReduceRadius && agent.radius > 0.05f)
            {
                agent.radius -= 0.03f;
                agent.speed = Mathf.Min(agent.speed, 1.6f);
            }

            // We disable Animator when it's far away
            if (userDistance > SimulationManager.simulationManagerInstance.noAnimDistance && !myAnimator.IsInTransition(0))
            {
                agent.updateRotation = true;
                myAnimator.enabled = false;
            }
            else
            {
                agent.updateRotation = false;
                myAnimator.enabled = true;
            }

            if (stopped)
            {
                // we set to 0 to avoid moving animation
               agent.speed = 0;
               // In a full-width aisle a stopped person counts as arrived from 0.7 m away, so a
               // blocker near the destination does not hold them forever.
               if (myPerson.currentAisles.Find(x => x.aislePosition == Aisle.AislePosition.FullWidth))
               {
                   agent.stoppingDistance = 0.7f;
               }
                desiredVelocity = Vector3.zero;
                // We update animator
                locomotion.Do(0, 0);
                // then rotation
                float eulY = Quaternion.LookRotation(currentDestination.position - transform.position).eulerAngles.y;
                // Wraps the heading difference into [-180, 180]. For example, a target yaw of 10
                // and a current yaw of 350 give -340, which becomes +20.
                float angleDiff = eulY - (transform.rotation.eulerAngles.y);
                if (angleDiff < -180)
                {
                    angleDiff = angleDiff + 360;
                }
                else if (angleDiff > 180)
                {
                    angleDiff = angleDiff - 360;
                }
                // To improve simulation quality, we avoid slight rotation correction
                if (angleDiff > 30 || angleDiff < -30)
                {
                    if (myAnimator.enabled)
                    {
                        locomotion.Do(0, angleDiff);
                    }
                    else
                    {
                        // If animator is not enabled we have to Rotate manually
                        if (angleDiff > 0 && angleDiff > 180*Time.deltaTime)
                        {
                            angleDiff = UnityEngine.Random.Range(90.0f, 180) * Time.deltaTime;
                        }
                        if (angleDiff < 0 && angleDiff < -180*Time.deltaTime)
                        {
                            angleDiff = -UnityEngine.Random.Range(90.0f, 180) * Time.deltaTime;
                        }
                        transform.Rotate(transform.up, angleDiff);
                    }
                }
           	 else if (myAnimator.enabled)
                {
                // We change idle_variant if the agent is stopped
                    myAnimator.SetInteger("IdleVariant", UnityEngine.Random.Range(-1, 8));
                }
            }
            else
            {

                agent.stoppingDistance = 0.2f;
                myAnimator.SetInteger("IdleVariant", 0);

                // Agent speed depends if passenger have luggage
                if (myPassenger && myPassenger.hasLuggage)
                {
                    agent.speed = Mathf.Max(agent.speed, 0.1f);
                    agent.speed = agent.speed + 0.1f * Time.deltaTime;
                    agent.speed = Mathf.Min(agent.speed, 0.4f);

                }
                else if (myPassenger && myPassenger.hasInflatedLiveVest)
                {
                    agent.speed = Mathf.Max(agent.speed, 0.5f);
                    agent.speed = agent.speed + 0.5f * Time.deltaTime;
                    agent.speed = Mathf.Min(agent.speed, 1.7f);
                }
                else
                {
                    agent.speed = Mathf.Max(agent.speed, 0.8f);
                    agent.speed = agent.speed + 1.5f * Time.deltaTime;
                    agent.speed = Mathf.Min(agent.speed, 3.4f);
                }
                desiredVelocity = agent.desiredVelocity;
                float speed = desiredVelocity.magnitude;
                // The desired direction is turned into the person's local frame, so angle is 0
                // straight ahead and positive to the right, in degrees.
                Vector3 localDesiredVelocity = (Quaternion.Inverse(transform.rotation) * desiredVelocity.normalized).normalized;
                float angle = Mathf.Atan2(localDesiredVelocity.x, localDesiredVelocity.z) * 180 / 3.14159f;


                // A fast walker keeps walking through turns of up to 90 degrees. A slower one
                // stops and turns in place when the turn is more than 40 degrees.
                if (speed > 1.6f)
                {
                    // We check the diff between up of passenger and destination
                    if (angle > 90 || angle < -90)
                    // We set to 0 to avoid moving animation
                    {
                        agent.speed = 0;
                        desiredVelocity = Vector3.zero;
                        // We update animator
                        if (myAnimator.enabled)
                        {
                            locomotion.Do(0, angle);
                        }
                        else
                        {
                            // Without the animator, the full angle is applied at once.
                            transform.Rotate(new Vector3(0, angle, 0));
                        }
                    }
                    else
                    {
                        // We update animator parameters
                        locomotion.Do(speed, angle);
                    }
                }
                else if (angle > 40 || angle < -40)
                {
                    // We set to 0 to avoid moving animation
                    agent.speed = 0;
                    desiredVelocity = Vector3.zero;
                    // We update animator
                    if (myAnimator.enabled)
                    {
                        locomotion.Do(0, angle);
                    }
                    else
                    {
                        transform.Rotate(new Vector3(0, angle, 0));
                    }
                }
                else if (myAnimator.enabled)
                {
                    // We update animator parameters
                    locomotion.Do(speed, 0);
                }
                // The radius slowly shrinks while moving and is restored to 0.2 by the next
                // detection.
                agent.radius -= 0.002f;
            }
            // Setting velocity directly overrides the agent's own steering, so the speed logic
            // above fully controls motion.
            agent.velocity = desiredVelocity;
        }
    }

    /// <summary>
    /// Only root rotation is applied. Because this method exists, the animator does not move the
    /// transform, and position is left to the agent.
    /// </summary>
    protected void OnAnimatorMove()
    {
        transform.rotation = myAnimator.rootRotation;
    }

    protected bool AgentDone()
    {
        // A pending path would report a stale remainingDistance, so arrival also requires
        // pathPending to be false.
        return !agent.pathPending && AgentStopping();
    }

    protected bool AgentStopping()
    {
        return agent.remainingDistance <= agent.stoppingDistance;
    }

    protected void DetectCollisions()
    {
        // We reset values before detecting
        agent.radius = 0.2f;
        collidedPassengers.Clear();
        collidedCrewMembers.Clear();
        collidedStepCubes.Clear();
        hitByUser = false;

        // Get the sphere size
        float sphereSize = movingSphereSize;

        if (stopped)
        {
            sphereSize = stoppedSphereSize;
        }
        // We get agent collider
        collidedObjects = Physics.OverlapSphere(transform.position + new Vector3(0, 1, 0), sphereSize);

        // Detect and save collided and collided users' seat
        for (int i3 = 0; i3 < collidedObjects.Length; i3++)
        {
            // Each collider goes into the first matching category only: UserPassenger, then
            // another Passenger, then another CrewMember, then names containing "StepCube".
            UserPassenger collidedUP = collidedObjects[i3].GetComponent<UserPassenger>();
            if (collidedUP)
            {
                // Only when the simulation manager is a SimulationManagerForMG is this person's
                // unusableExits list passed to the person it touched.
                if ((SimulationManager.simulationManagerInstance as SimulationManagerForMG) != null)
                {
                    collidedUP.ListenUnusableExits(myPerson.unusableExits);
                }

                // Will stop only if seated is with stopped, or seat is null (not seated, standing somewhere in the scene)
                if (collidedUP.GetCurrentSeat() == null || collidedUP.GetCurrentSeat().row == 0)
                {
                    hitByUser = true;
                }
            }
            else
            {
                Passenger collidedPas = collidedObjects[i3].GetComponent<Passenger>();
                if (collidedPas && collidedPas != myPerson)
                {
                    if ((SimulationManager.simulationManagerInstance as SimulationManagerForMG) != null)
                    {
                        collidedPas.ListenUnusableExits(myPerson.unusableExits);
                    }
                    collidedPassengers.Add(collidedPas);
                }
                else
                {
                    CrewMember collidedCrewMember = collidedObjects[i3].GetComponent<CrewMember>();
                    if (collidedCrewMember && collidedCrewMember != myPerson)
                    {
                        collidedCrewMembers.Add(collidedCrewMember);
                    }
                    else
                    {
                        if (collidedObjects[i3].name.Contains("StepCube"))
                        {
                            collidedStepCubes.Add(collidedObjects[i3].transform);
                        }
                    }
                }
            }
        }

        // We update values after detecting
        shouldReduceRadius = false;
        stopped = (IsStoppedByUser() || IsStoppedByOtherPassenger() || IsStoppedByCrewMember() || IsStoppedByStepCube());
    }

    protected bool IsStoppedByUser()
    {
        // Stops only if the touched user is closer to the target by more than 0.1 m. For example,
        // with this person 3.0 m away, a user at 2.85 m stops it and a user at 2.95 m does not.
        if (hitByUser && Utils.FloorDistance(transform.position, targetDestination.position) > Utils.FloorDistance(user.position, targetDestination.position) + 0.1f)
        {
            return true;
        }
        return false;
    }

    protected bool IsStoppedByOtherPassenger()
    {
        foreach (Passenger otherPassenger in collidedPassengers)
        {

            // If same row or frontier, passenger will stop
            if (IsStoppedByPerson(otherPassenger))
            {
                return true;
            }
        }
        return false;
    }

    protected bool IsStoppedByPerson(Person otherPerson)
    {
        NavMeshObstacle otherObstacle = otherPerson.GetComponent<NavMeshObstacle>();
        MoveOnAisleBehavior otherPath = otherPerson.GetComponent<MoveOnAisleBehavior>();
        // Seated people are ignored, as are people who have neither an enabled obstacle nor a
        // MoveOnAisleBehavior (subclasses count as well).
        if ((!otherObstacle.enabled && !otherPath) || otherPerson.currentSeat != null)
        {
            return false;
        }
        // A person who has arrived (obstacle on) or has no destination yet blocks only by
        // position.
        if (otherObstacle.enabled || (otherPath.currentDestination == null))
        {
            if (IsPersonOnMyWay(otherPerson))
            {
                return true;
            }
            return false;
        }

        // When both are moving and each is on the other's way, neither stops; both shrink their
        // radius instead. The other's check is reached only when its currentDestination is
        // non-null, which IsPersonOnMyWay needs.
        if(IsPersonOnMyWay(otherPerson))
        {
            if (otherPath.IsPersonOnMyWay(myPerson))
            {
                // Other passenger will try to get around.
                shouldReduceRadius = true;
                return false;
            }
            return true;
        }

        return false;
    }

    protected bool IsStoppedByCrewMember()
    {
        foreach (CrewMember crewMember in collidedCrewMembers)
        {
            // Get leaf behavior of crew member
            if (crewMember.currentLeafBehavior.Name != null)
            {
                // The first crew member in a blocking behaviour decides the result, and any later
                // crew members in the list are not examined. BlockExit, StandBack and
                // OpenFloorLevelDoor count only when their target equals this behaviour's target;
                // Wait always counts.
                if (crewMember.currentLeafBehavior.Name == "Wait" || (crewMember.currentLeafBehavior.Name == "BlockExit" && crewMember.GetComponent<BlockExitBehavior>().target.Equals(target))
                || (crewMember.currentLeafBehavior.Name == "StandBack" && crewMember.GetComponent<StandBackBehavior>().target.Equals(target))
                || (crewMember.currentLeafBehavior.Name == "OpenFloorLevelDoor" && crewMember.GetComponent<OpenFloorLevelDoorBehavior>().target.Equals(target)))
                {
                    if (Utils.FloorDistance(crewMember.transform.position, currentDestination.position) < Utils.FloorDistance(transform.position, currentDestination.position))
                    // We also ensure no collision between agent and target is made
                    {
                        return true;
                    }
                    return false;
                }
                if (crewMember.currentLeafBehavior.Name == "ManageFlowOnExit")
                {
                    // Will always pass around
                    continue;
                }
                // Crew members who are walking the aisle themselves use the same rules as
                // passengers.
                if (crewMember.currentLeafBehavior.Name == "MoveOnAisle" && IsStoppedByPerson(crewMember))
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected bool IsStoppedByStepCube()
    {
        foreach (Transform collidedStepCube in collidedStepCubes)
        {
            // The null test skips step cubes destroyed since the last detection. A cube blocks
            // when it is closer to the target than this person.
            if (collidedStepCube && Utils.FloorDistance(transform.position, targetDestination.position) > Utils.FloorDistance(collidedStepCube.position, targetDestination.position))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Leaves the person idle and turns it into an obstacle before the base teardown, in the same
    /// way as arrival, but with stoppingDistance 0.15.
    /// </summary>
    public override void SafelyDestroy()
    {
        myAnimator.enabled = true;
        // We dont do it if agent is false because of crowd collision, to avoid behavior loop
        locomotion.Stop();
        myAnimator.SetInteger("IdleVariant", 0);
        myAnimator.CrossFade("Locomotion.Idle", 0);
        agent.radius = 0.2f;
        agent.speed = 1.5f;
        agent.stoppingDistance = 0.15f;
        agent.enabled = false;
        obstacle.enabled = true;
        base.SafelyDestroy();
    }

    /// <summary>
    /// Uses the open z-interval between this person and the destination. For example, with this
    /// person at z 2 and the destination at z 8, someone at z 5 is on the way whatever their x.
    /// Only people already found by the sphere overlap are passed in.
    /// </summary>
    public bool IsPersonOnMyWay(Person otherPerson)
    {
        // Check if other person is on the way between transform and targeted destination
        float z1 = currentDestination.transform.position.z;
        float z2 = transform.position.z;
        if (z1 > z2)
        {
            float tmp = z1;
            z1 = z2;
            z2 = tmp;
        }

        // In a full-width aisle that contains the destination, the x-interval counts as well, so
        // people to the side also block.
        Aisle ap = myPerson.currentAisles.Find(x => x.aislePosition == Aisle.AislePosition.FullWidth);
        if (ap != null)
        {
            if (ap.GetComponent<Collider>().bounds.Contains(currentDestination.position))
            {
                float x1 = currentDestination.transform.position.x;
                float x2 = transform.position.x;
                if (x1 > x2)
                {
                    float tmp = x1;
                    x1 = x2;
                    x2 = tmp;
                }
                return ((otherPerson.transform.position.z > z1 && otherPerson.transform.position.z < z2) || (otherPerson.transform.position.x > x1 && otherPerson.transform.position.x < x2));
            }
        }
        return (otherPerson.transform.position.z > z1 && otherPerson.transform.position.z < z2);
    }
}
