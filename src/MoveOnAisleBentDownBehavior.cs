/*
 * A variant of aisle movement in which the person walks bent down while more than 1 m from the
 * destination, then stands up and finishes as the base behaviour does. While bent down, the
 * detection sphere is larger (0.8 m moving, 1 m stopped), the agent turns itself, and Update waits
 * until the animator has reached the WalkBentDown state. Speed ramps more slowly, with caps of
 * 0.75 with luggage and 1.5 without. LateUpdate turns a stopped person toward the destination
 * while the bent-down walk loop keeps playing. Collision detection and blocking rules come
 * unchanged from the base class.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using UnityEngine.UI;

public class MoveOnAisleBentDownBehavior : MoveOnAisleBehavior
{
    protected override void Update()
    {
        float userDistance = Utils.FloorDistance(user.position, transform.position);
        if (currentDestination == null)
        {
            // We assign a new destination
            currentDestination = targetDestination;
            if (currentDestination != null)
            {
                // Only a person who starts more than 1 m away bends down; closer ones walk
                // upright.
                if (Utils.FloorDistance(transform.position, currentDestination.position) > 1.0f)
                {
                    myAnimator.SetBool("BentDown", true);
                    myPerson.isBentDown = true;
                }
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
            agent.radius = 0.2f;
            agent.speed = 1.5f;
            agent.enabled = false;
            obstacle.enabled = true;
            myAnimator.SetBool("BentDown", false);
            completed = true;
        }
        else
        {
            // Within 1 m the person stands up. While the animator is still in WalkBentDown, the
            // frame ends here with zero speed, and detection and velocity are not updated.
            if (Utils.FloorDistance(transform.position, currentDestination.position) <= 1.0f)
            {
                myAnimator.enabled = true;
                myAnimator.SetBool("BentDown", false);
                myPerson.isBentDown = false;
                if ((myAnimator.GetCurrentAnimatorStateInfo(0)).IsName("WalkBentDown"))
                {
                    agent.speed = 0;
                    locomotion.Do(0, 0);
                    return;
                }
                // Back to the base sphere sizes, with the animator driving rotation again.
                movingSphereSize = 0.25f;
                stoppedSphereSize = 0.4f;
                agent.updateRotation = false;
            }
            else // Person is bent down
            { 
                // While bent down, the frame is skipped until the animator has entered
                // WalkBentDown, so movement does not start during the transition.
                if (myPerson.isBentDown)
               {
                    if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("WalkBentDown"))
                    {
                        return;
                    }
                }
                movingSphereSize = 0.8f;
                stoppedSphereSize = 1f;
                agent.updateRotation = true;
            }

            detectCollisionTime += Time.deltaTime;
            if (detectCollisionTime > Mathf.Max(0.5f, Mathf.Log(userDistance) / SimulationManager.simulationManagerInstance.noAnimDistance))
            {
                detectCollisionTime = 0.0f;
                DetectCollisions();
            }
            // Shrinks faster than the base class, by 0.04 per frame while the radius is above
            // 0.04.
            if (shouldReduceRadius && agent.radius > 0.04f)
            {
                agent.radius -= 0.04f;
                agent.speed = Mathf.Min(agent.speed, 1.6f);
            }
            // The animator is culled by distance only while bent down; upright people keep it on
            // because of the enable above.
            if (myPerson.isBentDown)
            {
                if (userDistance > SimulationManager.simulationManagerInstance.noAnimDistance && !myAnimator.IsInTransition(0))
                {
                    myAnimator.enabled = false;
                }
                else
                {
                    myAnimator.enabled = true;
                }
            }

            if (stopped)
            {
                // we set to 0 to avoid moving animation
                agent.speed = 0;
                if (myPerson.currentAisles.Find(x => x.aislePosition == Aisle.AislePosition.FullWidth))
                {
                    agent.stoppingDistance = 0.7f;
                }
                desiredVelocity = Vector3.zero;
                // We update animator
                locomotion.Do(0, 0);
                // then rotation
                float eulY = Quaternion.LookRotation(currentDestination.position - transform.position).eulerAngles.y;
                float angleDiff = eulY - (transform.rotation.eulerAngles.y);
                if (angleDiff < -180)
                {
                    angleDiff = angleDiff + 360;
                }
                else if (angleDiff > 180)
                {
                    angleDiff = angleDiff - 360;
                }
                // Unlike the base class, there is no 30 degree dead zone here; a stopped person
                // always turns toward the destination.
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

            else
            {

                agent.stoppingDistance = 0.2f;

                // Agent speed depends if passenger have luggage
                agent.speed = Mathf.Max(agent.speed, 0.2f);
                if (myPassenger && myPassenger.hasLuggage)
                {

                    agent.speed = agent.speed + 0.5f * Time.deltaTime;
                    agent.speed = Mathf.Min(agent.speed, 0.75f);
                }
                else
                {
                    agent.speed = agent.speed + 1.5f * Time.deltaTime;
                    agent.speed = Mathf.Min(agent.speed, 1.5f);
                }
                desiredVelocity = agent.desiredVelocity;
                float speed = desiredVelocity.magnitude; Vector3 localDesiredVelocity = (Quaternion.Inverse(transform.rotation) * desiredVelocity.normalized).normalized;
                float angle = Mathf.Atan2(localDesiredVelocity.x, localDesiredVelocity.z) * 180 / 3.14159f;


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
                agent.radius -= 0.002f;
            }
            agent.velocity = desiredVelocity;
        }
    }

    /// <summary>
    /// LateUpdate runs after the animation update, so this manual turn is not overwritten by root
    /// rotation on the same frame.
    /// </summary>
    void LateUpdate()
    {
        if (stopped)
        {
            if (myAnimator.enabled)
            {
                if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName("WalkBentDown"))
                {
                    // Not stopped but looping animation
                    float eulY = Quaternion.LookRotation(currentDestination.position - transform.position).eulerAngles.y;
                    float angleDiff = eulY - (transform.rotation.eulerAngles.y);
                    if (angleDiff < -180)
                    {
                        angleDiff = angleDiff + 360;
                    }
                    else if (angleDiff > 180)
                    {
                        angleDiff = angleDiff - 360;
                    }
                    // Same step rule as Update: 90–180 degrees per second when the gap exceeds 180
                    // degrees times deltaTime.
                    if (angleDiff > 0 && angleDiff > 180 * Time.deltaTime)
                    {
                        angleDiff = UnityEngine.Random.Range(90.0f, 180) * Time.deltaTime;
                    }
                    if (angleDiff < 0 && angleDiff < -180 * Time.deltaTime)
                    {
                        angleDiff = -UnityEngine.Random.Range(90.0f, 180) * Time.deltaTime;
                    }
                    // Rotate
                    transform.Rotate(transform.up, angleDiff);
                }
            }
        }
    }

    public override void SafelyDestroy()
    {
        // BentDown is cleared before the base teardown cross-fades to idle.
        myAnimator.SetBool("BentDown", false);
        base.SafelyDestroy();
    }
}
