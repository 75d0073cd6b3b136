/*
 * Puts a person into a knocked-out pose when fire reaches them, then keeps the pose cheap to
 * render. Start gives anyone in a seat whose row is not 0 a random seated KO clip, and crossfades
 * everyone else to DeathFire. Start also schedules DisableColliders. For about the first second,
 * Update drives locomotion to zero and eases a seated body onto its seat origin. After that,
 * Update periodically turns the Animator and LODGroup off when the person is more than half of
 * noAnimDistance from the Player. OnBecameVisible pushes the timer back into the first phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Rand = System.Random;

public class IdleFlamesKOBehavior : MelmevelBehavior {

  private Animator myAnimator;
  private MelmevelLocomotion locomotion;
  private Transform user;
  private float timeFromStart;
  private Person person;

  private Vector3 startPosition;
  private Quaternion startRotation;

  private Seat currentSeat;

  /// <summary>
  /// Set only for a Passenger whose PassengerPersonalizationManager has child set; a seated child
  /// is placed at local height 0.1 instead of the seat origin.
  /// </summary>
  private bool isChild;

  // MY COMPONENTS(QUICK ACCESS) ONLY IN START
  private Transform myTransform;
  private LODGroup myLODGroup;

  private void Start() {

    // MY COMPONENTS(QUICK ACCESS) ONLY IN START
    myTransform = GetComponent<Transform>();

    // OTHER COMPONENTS
    myAnimator = GetComponent<Animator>();
    myAnimator.enabled = true;
    locomotion = new MelmevelLocomotion(myAnimator);
    person = GetComponent<Person>();
    isChild = false;
    if (person is Passenger) {
      PassengerPersonalizationManager passengerPersonalization = GetComponent<PassengerPersonalizationManager>();
      if (passengerPersonalization && passengerPersonalization.child) {
        isChild = true;
      }
    }
    user = GameObject.FindGameObjectWithTag("Player").transform;

    // GLOBALS
    timeFromStart = 0;
    startPosition = myTransform.localPosition;
    startRotation = myTransform.localRotation;
    currentSeat = person.GetCurrentSeat();
    myLODGroup = GetComponent<LODGroup>();

    if (currentSeat != null && currentSeat.row != 0) {
      // Range(0, 100) yields 0 to 99, so the first five clips get 16 values each and
      // IdleSeatedKO05M gets the last 20; for example, 50 falls in 48..63 and plays
      // IdleSeatedKO04M.
      int random = UnityEngine.Random.Range(0, 100);
      if (random < 16)
      {
        myAnimator.CrossFade("IdleSeatedKO03", 1.0f);
      }
      else if (random < 32) {
        myAnimator.CrossFade("IdleSeatedKO03M", 1.0f);
      }
      else if (random < 48) {
        myAnimator.CrossFade("IdleSeatedKO04", 1.0f);
      }
      else if (random < 64)
      {
        myAnimator.CrossFade("IdleSeatedKO04M", 1.0f);
      }
      else if (random < 80)
      {
        myAnimator.CrossFade("IdleSeatedKO05", 1.0f);
      }
      else
      {
        myAnimator.CrossFade("IdleSeatedKO05M", 1.0f);
      }

    } else {
      myAnimator.CrossFade("DeathFire", 1.0f);
    }

    StartCoroutine(DisableColliders());
  }

  private IEnumerator DisableColliders()
  {
    // Used to avoid persons with fire falling off seats
    yield return new WaitForSeconds(1.5f);
    GetComponent<Collider>().enabled = false;
    GetComponent<NavMeshObstacle>().enabled = false;
  }

  private void Update() {

    // Both branches advance timeFromStart from 0, so the else branch runs for roughly the first
    // second and this branch runs afterwards.
    if (timeFromStart > 1.0f) {
      timeFromStart += Time.deltaTime;

      // Periodically do this
      if ((int) (timeFromStart*100) % 25 == 0) {
        // Reached only on frames where the truncated hundredths are a multiple of 25: 1.503 gives
        // 150 and runs, 1.51 gives 151 and skips. That makes a 0.01 s window every 0.25 s, and how
        // many frames land in it depends on frame time.
        float floorDistance = Utils.FloorDistance(user.position, myTransform.position);
        // if more than half the distance for changing animation, disabled
        if (floorDistance > SimulationManager.simulationManagerInstance.noAnimDistance/2) {
          // Disabling only outside a transition keeps a blend from freezing halfway; a later
          // window tries again.
          if (myAnimator.enabled && !myAnimator.IsInTransition(0)) {
            myAnimator.enabled = false;
          }
          // LOD management
          if (myLODGroup) {
            myLODGroup.enabled = false;
          }
        } else {
          if (!myAnimator.enabled) {
            myAnimator.enabled = true;
          }

          // LOD management
          if (myLODGroup) {
            myLODGroup.enabled = true;
          }
          // Snaps a seated body back onto its target if it has drifted more than 0.0005 along
          // local z since the ramp ended.
          if (currentSeat != null && currentSeat.row != 0 && Mathf.Abs(myTransform.localPosition.z) > 0.0005f) {
            if (person.isSeated && isChild) {
              myTransform.localPosition = new Vector3(0f, 0.1f, 0f);
            } else {
              myTransform.localPosition = Vector3.zero;
            }
            myTransform.localRotation = Quaternion.identity;
          }
        }
      }
    } else {
      timeFromStart += Time.deltaTime;
      locomotion.Do(0.0f, 0.0f);
      if (currentSeat != null && currentSeat.row != 0) {
        if (person.isSeated && isChild) {
          // The Lerp with t = timeFromStart moves the body partway each frame, for example halfway
          // at 0.5 s, and lands on the target as the timer reaches 1.
          myTransform.localPosition = Vector3.Lerp(startPosition, new Vector3(0f, 0.1f, 0f), timeFromStart);
        } else {
          myTransform.localPosition = Vector3.Lerp(startPosition, Vector3.zero, timeFromStart);
        }
        myTransform.localRotation = Quaternion.Lerp(startRotation, Quaternion.identity, timeFromStart);
      }
    }
  }

  private void OnBecameVisible()
  {
    myAnimator.enabled = true;
    // Re-enters the first phase with half a second left, so locomotion is zeroed again and the
    // seated Lerp resumes at t = 0.5.
    timeFromStart = 0.5f;
  }


  public override void SafelyDestroy() {
    if (myAnimator && myAnimator.enabled) {
      myAnimator.SetInteger("IdleVariant", 0);
    }
    base.SafelyDestroy();
  }
}
