/*
 * Holds a knocked-out person in an animator-driven idle pose and keeps it cheap when far away. For
 * roughly the first second, Update clears Brace and IdleVariant, drives locomotion to zero and
 * eases a seated body onto its seat origin. After that, Update disables the Animator and LODGroup
 * when the person is more than half of noAnimDistance from the Player. Otherwise it re-enables
 * them, picks an IdleKO variant while that parameter is still 0, and snaps back a seated body that
 * has drifted. Start plays no clip itself; it only caches components and the starting transform.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

using Rand = System.Random;
using Schemas;
using UnityEngine.SceneManagement;

public class IdleKOBehavior : MelmevelBehavior {

  private Animator myAnimator;
  private MelmevelLocomotion locomotion;
  private Transform user;
  private float timeFromStart;
  private Person person;

  private Vector3 startPosition;
  private Quaternion startRotation;

  private LODGroup myLODGroup;

  // MY COMPONENTS(QUICK ACCESS) ONLY IN START
  private Transform myTransform;

  private bool isChild;

  private Seat currentSeat;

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
  }

  private void Update() {

    if (timeFromStart > 1.0f) {
      // Past 1 the timer is no longer advanced, so this distance check runs every frame. A far
      // person still in a transition falls to the else branch, which keeps the animator on and may
      // pick a variant that frame.
      float floorDistance = Utils.FloorDistance(user.transform.position, myTransform.position);
      // if more than half the distance for changing animation, disabled
      if (floorDistance > SimulationManager.simulationManagerInstance.noAnimDistance/2 && !myAnimator.IsInTransition(0)) {
        myAnimator.enabled = false;

        // LOD management
        if (myLODGroup) {
          Utils.DisableLODGroup(myLODGroup);
          myLODGroup.enabled = false;
        }
      } else {

        myAnimator.enabled = true;

        // LOD management
        if (myLODGroup) {
          myLODGroup.enabled = true;

          // LOD management
          Utils.EnableLODGroup(myLODGroup);
        }
        
        // A nonzero IdleKO skips this block, so a variant is picked on the first near frame and
        // then kept.
        if (myAnimator.GetInteger("IdleKO") == 0) {
          int random = UnityEngine.Random.Range(0, 100);
          // Dead crew members split 25% each over 3, -3, 5 and -5. Other dead persons get 3 or -3
          // at 15% each, 4 or -4 at 40% by seat side, and 5 or -5 at 15% each. Anyone not Dead
          // gets 1 or 2 at 50% each.
          if (healthCondition == HealthConditionType.Dead) {
            if (person is CrewMember) {
              if (random < 25) {
                myAnimator.SetInteger("IdleKO", 3);
              } else if (random < 50) {
                myAnimator.SetInteger("IdleKO", -3);
              } else if (random < 75) {
                myAnimator.SetInteger("IdleKO", 5);
              } else {
                myAnimator.SetInteger("IdleKO", -5);
              }
            } else {
              if (random < 15) {
                myAnimator.SetInteger("IdleKO", 3);
              } else if (random < 30) {
                myAnimator.SetInteger("IdleKO", -3);
              } else if (random < 70) {
                // A seated person on a left seat, or on a central seat closer to the right, gets
                // 4, and everyone else in this band gets -4; for example, random 55 on a left seat
                // gives 4.
                if (person.isSeated && (person.IsOnLeftSeat() || person.IsOnCentralSeatCloserToRight())) {
                  myAnimator.SetInteger("IdleKO", 4);
                } else {
                  myAnimator.SetInteger("IdleKO", -4);
                }
              } else if (random < 85) {
                myAnimator.SetInteger("IdleKO", 5);
              } else {
                myAnimator.SetInteger("IdleKO", -5);
              }
            }
          } else {
            if (random < 50) {
              myAnimator.SetInteger("IdleKO", 1);
            } else {
              myAnimator.SetInteger("IdleKO", 2);
            }
          }
        }

        // Issue with some sitting down conditions
        if (currentSeat != null && currentSeat.row != 0 && Mathf.Abs(myTransform.localPosition.z) > 0.0005f) {
          if (person.isSeated && isChild) {
            myTransform.localPosition = new Vector3(0f, 0.1f, 0f);
          } else {
            myTransform.localPosition = Vector3.zero;
          }
          myTransform.localRotation = Quaternion.identity;
        }
      }
    } else {
      // Brace and IdleVariant are cleared on every ramp frame, so values set before this behavior
      // started are overwritten.
      myAnimator.SetBool("Brace", false);
      myAnimator.SetInteger("IdleVariant", 0);
      timeFromStart += Time.deltaTime;
      locomotion.Do(0.0f, 0.0f);
      if (currentSeat != null && currentSeat.row != 0) {
        if (person.isSeated && isChild) {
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
    // Re-enters the ramp with half a second left, so Brace and IdleVariant are cleared again and
    // the seated Lerp resumes at t = 0.5.
    timeFromStart = 0.5f;
  }

  public override void SafelyDestroy() {
    if (myAnimator.enabled) {
      myAnimator.SetInteger("IdleVariant", 0);
    }
    base.SafelyDestroy();
  }
}
