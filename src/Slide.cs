/*
 * Runs a door's evacuation slide or raft: once deployingRequested and deployable are both set,
 * Update starts the DeploySlide coroutine, which plays the animations and marks the slide
 * deployed, after which Update tilts it toward the terrain each frame. At start each child of the
 * slide's Seats transform becomes a RaftSeat, with row and column parsed from its name, and the
 * seats are sorted by row then column. Passengers look up seats through the public methods, and
 * only GetAndLockCloserFreeSeat marks one taken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Slide : MonoBehaviour
{
    public Queue<Schemas.SlideStatusEventType> statusEventQueue;

    /// <summary>
    /// Update starts deployment only when both this flag and deployingRequested are true; neither
    /// is set to true in this class.
    /// </summary>
    public bool deployable;
    public bool deployingRequested;
    public bool deployed;
    public bool free;

    public GameObject slideGameObject;

    bool completeAfterAnimation;
    Animator slideAnimator;
    GameObject slideCollider;
    RaftSeat[] seatPlaces;
    bool isDeploying;

    AudioSource myAudioSource;

    float slideWidth;
    float slideY;
    float prevAlphaX;
    const float slideHeight = .5f;
    Transform terrain;

    bool isOnWings;

    // Use this for initialization
    void Start()
    {
        myAudioSource = GetComponent<AudioSource>();
        deployable = false;
        deployed = false;
        deployingRequested = false;
        free = true;
        // Doors named with Overwing count as on the wings; any other door needs a Door component.
        if (name.Contains("Overwing"))
            isOnWings = true;
        else
            isOnWings = GetComponent<Door>().isOnWings;

        prevAlphaX = 0;

        if (slideGameObject)
        {
            slideAnimator = slideGameObject.GetComponent<Animator>();
            slideCollider = slideGameObject.transform.Find("SlideCollider").gameObject;
            Transform seats = slideGameObject.transform.Find("Seats");
            if (seats)
            {
                seatPlaces = new RaftSeat[seats.childCount];

                for (int i = 0; i < seatPlaces.Length; i++)
                {
                    Transform child = seats.GetChild(i);

                    seatPlaces[i] = child.gameObject.AddComponent<RaftSeat>();
                    seatPlaces[i].myGameObject = child.gameObject;
                    // Child names encode the seat: the first two characters are the row, so 07
                    // gives row 7, and the third must name a SeatColumnType member.
                    seatPlaces[i].row = int.Parse(child.name.Substring(0, 2));
                    seatPlaces[i].column = (Schemas.SeatColumnType)Enum.Parse(typeof(Schemas.SeatColumnType), child.name.Substring(2, 1));
                    seatPlaces[i].free = true;
                    seatPlaces[i].occupiedByUser = false;
                }

                SortSeats();
            }
        }
    }

    /// <summary>
    /// Reorders seatPlaces by row, then by column value, so index order runs front row first;
    /// GetFirstFreeSeat relies on this order.
    /// </summary>
    void SortSeats()
    {
        int maxRow = -1;
        int maxColumn = -1;

        RaftSeat[] newSeatPlaces = new RaftSeat[seatPlaces.Length];

        for (int i = 0; i < seatPlaces.Length; i++)
        {
            if (seatPlaces[i].row > maxRow)
                maxRow = seatPlaces[i].row;

            if ((int)seatPlaces[i].column > maxColumn)
                maxColumn = (int)seatPlaces[i].column;
        }

        int z = 0;

        // Rows are scanned from 1 upward, so a seat is placed only if its parsed row is 1 or more.
        for (int i = 1; i <= maxRow; i++)
        {
            for (int j = 0; j <= maxColumn; j++)
            {
                for (int k = 0; k < seatPlaces.Length; k++)
                {
                    if (seatPlaces[k].row == i && (int)seatPlaces[k].column == j)
                    {
                        newSeatPlaces[z] = seatPlaces[k];
                        z++;
                    }
                }
            }
        }

        newSeatPlaces.CopyTo(seatPlaces, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (slideAnimator)
        {
            if (deployed)
            {
                if (!terrain)
                    terrain = GameObject.Find("TerrainAttachedObjects").transform;

                // Vertical drop from the slide's height at full deployment, lowered by
                // slideHeight, down to the terrain, recomputed each frame from the terrain's
                // current height.
                var toMove = slideY - slideHeight - terrain.transform.position.y;

                // Angle whose sine is drop over slide width: a drop of 1 with width 4 gives about
                // 0.2527 rad; if the drop exceeds the width, Asin yields NaN and nothing rotates.
                var rotatingX1 = Mathf.Asin(toMove / slideWidth);

                var moveX = rotatingX1 - prevAlphaX;

                if (moveX > 0.0001f || moveX < -0.0001f)
                {
                    // Only increases are capped at 0.005 rad per frame, so reaching 0.2527 rad
                    // from zero takes about 51 frames, while decreases apply at once.
                    moveX = Mathf.Min(moveX, 0.005f);

                    slideGameObject.transform.Rotate(new Vector3(1, 0, 0), moveX * 180 / (float)Math.PI, Space.Self);
                    prevAlphaX += moveX;
                }
            }
            else if (deployingRequested && deployable && !isDeploying)
            {
                isDeploying = true;

                // On water the door's RaftBarriers child is shown; on land the slide's own
                // collider is enabled instead.
                if (SimulationManager.simulationManagerInstance.evacuationIsOnWater)
                {
                    Transform barriers = transform.Find("RaftBarriers");
                    if(barriers)
                        barriers.gameObject.SetActive(true);
                }
                else
                    slideGameObject.GetComponent<Collider>().enabled = true;

                // Both calls pass a flag to SimulationManager; the deploying event is sent again
                // with false when DeploySlide finishes.
                SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(slideGameObject, "waiting to deploy slide", "", false);
                SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(slideGameObject, "slide deploying", "", true);

                StartCoroutine(DeploySlide());
            }
        }
    }

    IEnumerator DeploySlide()
    {
        if (isOnWings)
        {
            Transform slidePre;

            // Side comes from the door name: ending in L or containing Left picks the left
            // pre-slide, anything else the right.
            if (name.EndsWith("L") || name.Contains("Left"))
                slidePre = transform.FindChild("SlidePreLeft");
            else
                slidePre = transform.FindChild("SlidePreRight");

            if (slidePre)
            {
                slidePre.GetComponent<Renderer>().enabled = true;
                slidePre.GetComponent<Animator>().SetTrigger("StartDeploy");

                if (myAudioSource)
                {
                    myAudioSource.loop = false;
                    myAudioSource.clip = Resources.Load<AudioClip>("Sounds/Plane/SlideDeployment");
                    myAudioSource.Play();
                }

                yield return new WaitForSeconds(1.5f);
            }
        }

        slideAnimator.SetTrigger("StartDeploy");

        if (myAudioSource)
        {
            myAudioSource.loop = false;
            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/Plane/SlideDeployment");
            myAudioSource.Play();
        }

        // Polls layer 0 every 0.2 seconds until the animator is in the SlideFullyDeployed state;
        // if that state is never reached the coroutine keeps waiting.
        while (!slideAnimator.GetCurrentAnimatorStateInfo(0).IsName("SlideFullyDeployed"))
            yield return new WaitForSeconds(.2f);

        // No yield follows this point, so width and height below are set before Update's next run
        // sees deployed as true.
        deployed = true;

        if (slideCollider)
            slideCollider.SetActive(true);

        // World-space x extent of the renderer at full deployment, used as the hypotenuse in
        // Update's angle.
        slideWidth = slideGameObject.GetComponent<Renderer>().bounds.size.x;
        slideY = slideGameObject.transform.position.y;

        SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(slideGameObject, "slide deploying", "", false);
    }

    /// <summary>
    /// Returns the first free seat in row order without locking it; a seat holding the user is
    /// offered only when isUser is true, and null means none qualifies.
    /// </summary>
    public RaftSeat GetFirstFreeSeat(bool isUser)
    {
        if (seatPlaces != null)
            for (int i = 0; i < seatPlaces.Length; i++)
                if (seatPlaces[i].free && ((!seatPlaces[i].occupiedByUser) || isUser))
                        return seatPlaces[i];

        return null;
    }

    /// <summary>
    /// Picks the free seat nearest by Utils.FloorDistance, ties going to the earlier index, then
    /// marks it taken and makes its collider solid, which stops RaftSeat updating occupiedByUser.
    /// </summary>
    public RaftSeat GetAndLockCloserFreeSeat(Vector3 position)
    {
        float distance = float.MaxValue;
        int closerIndex = -1;

        if (seatPlaces != null)
        {
            for (int i = 0; i < seatPlaces.Length; i++)
            {
                if (seatPlaces[i].free && Utils.FloorDistance(position, seatPlaces[i].myGameObject.transform.position) < distance)
                {
                    closerIndex = i;
                    distance = Utils.FloorDistance(position, seatPlaces[i].myGameObject.transform.position);
                }
            }

            if (closerIndex >= 0)
            {
                seatPlaces[closerIndex].GetComponent<Collider>().isTrigger = false;
                seatPlaces[closerIndex].free = false;
                return seatPlaces[closerIndex];
            }
        }
        return null;
    }

    public RaftSeat GetCloserFreeSeat(Vector3 position)
    {
        float distance = float.MaxValue;
        int closerIndex = -1;

        if (seatPlaces != null)
        {
            for (int i = 0; i < seatPlaces.Length; i++)
            {
                if(seatPlaces[i].free && Utils.FloorDistance(position, seatPlaces[i].myGameObject.transform.position) < distance)
                {
                    closerIndex = i;
                    distance = Utils.FloorDistance(position, seatPlaces[i].myGameObject.transform.position);
                }
            }

            if (closerIndex >= 0)
                return seatPlaces[closerIndex];
        }
        return null;
    }

    /// <summary>
    /// Finds the nearest seat whether free or not and reports only whether that one is free; with
    /// no seats it returns false.
    /// </summary>
    public bool IsCloserSeatFree(Vector3 position)
    {
        float distance = float.MaxValue;
        int closerIndex = -1;

        if (seatPlaces != null)
        {
            for (int i = 0; i < seatPlaces.Length; i++)
            {
                if(Utils.FloorDistance(position, seatPlaces[i].myGameObject.transform.position) < distance)
                {
                    closerIndex = i;
                    distance = Utils.FloorDistance(position, seatPlaces[i].myGameObject.transform.position);
                }
            }

            return closerIndex >= 0 && seatPlaces[closerIndex].free;
        }
        return false;
    }
}
