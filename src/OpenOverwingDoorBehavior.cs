/*
 * Drives a seated person opening an over-wing exit door in timed phases. The first Update after
 * Start marks the door as opening and queues an opening event. Later frames tilt the door model,
 * then push it outward and drop it under gravity, then wait for the person's animator to settle in
 * its seated idle state. The frame after that marks the door open, turns the door model into a
 * navigation obstacle, may request the matching slide to deploy, gives back user interaction and
 * sets completed. OnAnimatorIK reads movingTime from Update to keep the head turned toward a point
 * outside the door early in the motion.
 */
using UnityEngine;
using UnityEngine.AI;

public class OpenOverwingDoorBehavior : MelmevelBehavior
{
    /// <summary>
    /// isMoving and completeAfterMoving split Update into three stages: starting (both false and
    /// not completed), animating (isMoving) and finishing (completeAfterMoving once isMoving
    /// clears).
    /// </summary>
    private bool isMoving;
    private bool completeAfterMoving;
    private Vector3 movingStart, movingStop;
    private float movingTime;
    private Transform doorModel;
    /// <summary>
    /// Divisor for every per-frame door rotation and translation step; with 5, the door turns 17
    /// degrees a second about its local x axis.
    /// </summary>
    private const float totalTime = 5f;
    private Door targetDoor;
    private Slide targetSlide;
    private Animator myAnimator;
    private UserControls myUserControls;

    //IK values
    private float lookAtWeight;
    /// <summary>
    /// Head target, set once in Start; lookAtWeight blends toward it from 0.
    /// </summary>
    private Vector3 lookAtPosition;

    // Use this for initialization.
    private void Start()
    {
        this.completed = false;
        this.isMoving = false;
        this.completeAfterMoving = false;
        this.myAnimator = this.GetComponent<Animator>();
        this.myAnimator.enabled = true;
        this.myAnimator.SetBool("Seated", true);
        this.targetDoor = GameObject.Find(this.target).GetComponent<Door>();
        // Drops the last character of the target name and appends "Slide". When no such object
        // exists, targetSlide stays null and no slide is requested on completion.
        GameObject aux = GameObject.Find(this.target.Substring(0, this.target.Length - 1) + "Slide");
        if (aux) this.targetSlide = aux.GetComponent<Slide>();
        this.doorModel = this.targetDoor.doorModel.GetComponent<Transform>();
        // Targets starting with R look 0.55 m to +x of the OutsideRespawnPlace child and the
        // others 0.55 m to -x, both 0.15 m toward -z.
        if (this.target.StartsWith("R")) this.lookAtPosition = this.targetDoor.GetComponent<Transform>().Find("OutsideRespawnPlace").position + new Vector3(0.55f, 0f, -0.15f);
        else this.lookAtPosition = this.targetDoor.GetComponent<Transform>().Find("OutsideRespawnPlace").position + new Vector3(-0.55f, 0f, -0.15f);
        this.myUserControls = this.GetComponent<UserControls>();
        // Interaction stays disabled until the completion branch or SafelyDestroy enables it
        // again.
        if (this.myUserControls && this.myUserControls.enabled) this.myUserControls.DisableInteraction(false);
    }

    // Update is called once per frame.
    private void Update()
    {
        if (this.isMoving)
        {
            this.movingTime += Time.deltaTime;
            // Phase one runs from 0 to about 1.67 s. At 17, 8 and 8 degrees a second, the door
            // tilts about 28 degrees on x and about 13 on y and z. The y and z turns are mirrored
            // for targets that do not contain "Left".
            if (this.movingTime < 2f * 5F / 6F)
            {
                if (this.target.Contains("Left")) this.doorModel.Rotate(85f * Time.deltaTime / totalTime, 40f * Time.deltaTime / totalTime, 40f * Time.deltaTime / totalTime, Space.Self);
                else this.doorModel.Rotate(85f * Time.deltaTime / totalTime, -40f * Time.deltaTime / totalTime, -40f * Time.deltaTime / totalTime, Space.Self);
            }
            else if (this.movingTime < 4f * 5F / 6F)
            {
                int xMult, zMult;
                if (this.target.Contains("Left")) xMult = -1;
                else xMult = 1;
                if (this.target.Contains("1")) zMult = 1;
                else zMult = -1;
                // Phase two runs from about 1.67 to 3.33 s: the door slides 1.2 m/s along world x
                // and z and rises 0.2 m/s, about 2 m sideways and 0.33 m up in total. x is
                // negative for "Left" targets and z is positive for targets containing "1".
                doorModel.Translate(xMult * 6f * Time.deltaTime / totalTime, 1f * Time.deltaTime / totalTime, zMult * 6f * Time.deltaTime / totalTime, Space.World);
                // From about 3.13 s the door gets a gravity Rigidbody; the GetComponent check
                // stops a second one being added on later frames.
                if (!this.doorModel.GetComponent<Rigidbody>() && this.movingTime > 3.75f * 5F / 6F)
                {
                    this.doorModel.gameObject.AddComponent<Rigidbody>();
                    this.doorModel.GetComponent<Rigidbody>().useGravity = true;
                }
            }
            else if (!this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleOnSeatBlockStill"))
            {
                // After 3.33 s, Seated is cleared each frame until the animator reports
                // IdleOnSeatBlockStill. Only then does isMoving end, so completion waits on the
                // animation.
                this.myAnimator.SetBool("Seated", false);
            }
            else
            {
                this.isMoving = false;
            }
        }
        else if (this.completeAfterMoving)
        {
            this.completeAfterMoving = false;
            // Lets agents path around the fallen door model.
            NavMeshObstacle navMeshObstacle = this.doorModel.gameObject.AddComponent<NavMeshObstacle>();
            navMeshObstacle.radius = 0.3f;
            navMeshObstacle.height = 0.1f;
            SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(this.targetDoor.gameObject, "opening", "door", false);
            this.targetDoor.opening = false;
            this.targetDoor.open = true;
            if (this.targetSlide != null)
            {
                // The slide is requested unless the door is on the wings and the evacuation is on
                // water.
                if (!this.targetDoor.isOnWings || !SimulationManager.simulationManagerInstance.evacuationIsOnWater)
                {
                    SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(this.targetSlide.gameObject, "waiting to deploy", "slide", true);
                    this.targetSlide.deployingRequested = true;
                }
            }   
            // Interaction comes back only while the simulation clock is running.
            if (this.myUserControls && this.myUserControls.enabled && SimulationManager.simulationManagerInstance.simulationClockSpeed != 0f) this.myUserControls.EnableInteraction();
            this.completed = true;
        }
        else if (!this.completed)
        {
            // On the first frame after Start, the clock is reset and the door is marked opening
            // before any motion. completeAfterMoving is set now so the finishing branch runs once
            // isMoving clears.
            this.movingTime = 0f;
            this.isMoving = true;
            this.targetDoor.opening = true;
            SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(this.targetDoor.gameObject, "opening", "door", true);
            this.completeAfterMoving = true;
        }
    }

    public override void SafelyDestroy()
    {
        // Undoes what Start changed if the behaviour ends early: user interaction (only while the
        // clock runs) and the Seated flag.
        if (this.myUserControls && this.myUserControls.enabled && SimulationManager.simulationManagerInstance.simulationClockSpeed != 0f) this.myUserControls.EnableInteraction();
        this.myAnimator.SetBool("Seated", false);
        base.SafelyDestroy();
    }

    private void OnAnimatorIK()
    {
        // Before 2.5 s the look-at weight rises at 1.1 per second and reaches 1 after about 0.91
        // s. Until 3.33 s it falls at the same rate, and after that it is 0. movingTime is 0
        // before the first Update, so the head turns from the first IK pass.
        if (this.movingTime < 3f * 5f / 6f)
        {
            if (this.lookAtWeight < 1f) this.lookAtWeight = Mathf.Min(this.lookAtWeight + 1.1f * Time.deltaTime, 1f);
            this.myAnimator.SetLookAtWeight(this.lookAtWeight);
            this.myAnimator.SetLookAtPosition(this.lookAtPosition);
        }
        else if (this.movingTime < 4f * 5f / 6f)
        {
            if (this.lookAtWeight > 0f) this.lookAtWeight = Mathf.Max(this.lookAtWeight - 1.1f * Time.deltaTime, 0f);
            this.myAnimator.SetLookAtWeight(this.lookAtWeight);
            this.myAnimator.SetLookAtPosition(this.lookAtPosition);
        }
        else this.myAnimator.SetLookAtWeight(0f);
    }
}
