/*
 * Walks a passenger on land to a random point inside the nearest child of "SafePlacesOnLand", with
 * a non-kinematic, gravity-driven rigidbody so it collides physically. The person faces the
 * destination with LookAt, and moves either by animator root motion or, when the animator is
 * culled by distance, by direct translation. On arrival the collider becomes a trigger and the
 * rigidbody kinematic. Touching another person within 5 m of the destination does the same early,
 * so people crowding around it pass through each other.
 */
using UnityEngine;

public class MoveToSafePlaceOnLandBehavior : MelmevelBehavior
{
    // Declaration of variables
    Animator animator;
    MelmevelLocomotion locomotion;
    Transform user;
    Passenger myPassenger;
    public Vector3 destinationPosition;
    public float speed;

    void Start()
    {
        user = GameObject.FindGameObjectWithTag("Player").transform;
        // We find closest waterDestination
        Transform waterDestinations = GameObject.Find("SafePlacesOnLand").transform;
        float closestDispersignDestinationDistance = float.MaxValue;
        // Child 0 is the starting choice, so the parent must have at least one child.
        Transform closestDispersignDestination = waterDestinations.GetChild(0);
        for (int i = 0; i < waterDestinations.childCount; i++)
        {
            Transform currentChild = waterDestinations.GetChild(i);
            // The collider of every child is enabled, not just the chosen one.
            currentChild.GetComponent<Collider>().enabled = true;
            float currentDistance = Vector3.Distance(transform.position, currentChild.position);
            if (currentDistance < closestDispersignDestinationDistance)
            {
                closestDispersignDestinationDistance = currentDistance;
                closestDispersignDestination = currentChild;
            }
        }
        // Offsets on x and z are up to half the child's local scale in each direction, so the
        // point lies within that footprint around the child's position.
        destinationPosition = new Vector3(closestDispersignDestination.position.x + UnityEngine.Random.Range(-closestDispersignDestination.localScale.x / 2.0f, closestDispersignDestination.localScale.x / 2.0f),
            closestDispersignDestination.position.y,
            closestDispersignDestination.position.z + UnityEngine.Random.Range(-closestDispersignDestination.localScale.z / 2.0f, closestDispersignDestination.localScale.z / 2.0f));

        myPassenger = GetComponent<Passenger>();
        animator = GetComponent<Animator>();
        animator.enabled = true;
        locomotion = new MelmevelLocomotion(animator);
        transform.position = transform.position + new Vector3(0, 0.1f, 0);
        // Enable for collision detection
        GetComponent<Collider>().isTrigger = false;
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.useGravity = true;
    }

    /// <summary>
    /// Both position and rotation come from root motion, so the animator moves the person while it
    /// is enabled.
    /// </summary>
    void OnAnimatorMove()
    {
        transform.rotation = animator.rootRotation;
        transform.position = animator.rootPosition;
    }

    void Update()
    {
        // The floor-plane Manhattan distance must be under 0.3. For example, dx 0.2 and dz 0.05
        // give 0.25, which counts as arrived.
        if (Mathf.Abs(destinationPosition.x - transform.position.x) + Mathf.Abs(destinationPosition.z - transform.position.z) < 0.3f)
        {
            animator.enabled = true;
            locomotion.Stop();
            GetComponent<Collider>().isTrigger = true;
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().useGravity = false;
            completed = true;
        }
        else
        {
            // Animator update
            float userDistance = Utils.FloorDistance(user.position, transform.position);
            if (userDistance > SimulationManager.simulationManagerInstance.noAnimDistance && !animator.IsInTransition(0))
            {
                animator.enabled = false;
            }
            else
            {
                animator.enabled = true;
            }
            // Agent speed depends if passenger have luggage
            if (myPassenger && myPassenger.hasLuggage)
            {
                // Luggage: floor 0.5, +0.5/s, cap 1.8. Otherwise: floor 1.6, +1.5/s, cap 4.0.
                speed = Mathf.Max(speed, 0.5f);
                speed = speed + 0.5f * Time.deltaTime;
                speed = Mathf.Min(speed, 1.8f);
            }
            else
            {
                speed = Mathf.Max(speed, 1.6f);
                speed = speed + 1.5f * Time.deltaTime;
                speed = Mathf.Min(speed, 4.0f);
            }
            // If we are close to destination, we reduce speed
            if ((destinationPosition - transform.position).magnitude < 0.75)
            {
                speed = Mathf.Min(speed, 1.0f);
            }
            //Rotate to destination
            Vector3 destinationPositionY = new Vector3(destinationPosition.x, transform.position.y, destinationPosition.z);
            transform.LookAt(destinationPositionY);
            if (animator.enabled)
            {
                locomotion.Do(speed, 0);
            }
            else
            {
                // When the animator is off, root motion stops, so the person is moved forward by
                // hand.
                transform.position = transform.position + transform.forward * speed * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// This fires only while the collider is not a trigger, so each person switches to pass-through
    /// at most once here.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        Person person = collision.transform.GetComponent<Person>();
        if (person)
        {
            if ((destinationPosition - transform.position).magnitude < 5)
            {
                // Make passenger player passthrough
                GetComponent<Collider>().isTrigger = true;
                GetComponent<Rigidbody>().isKinematic = true;
                GetComponent<Rigidbody>().useGravity = false;
            }
        }
    }

    public override void SafelyDestroy()
    {
        animator.enabled = true;
        locomotion.Stop();
        GetComponent<Collider>().isTrigger = true;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Rigidbody>().useGravity = false;
        base.SafelyDestroy();
    }

}
