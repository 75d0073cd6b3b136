/*
 * Crossfades a person into the DeathSmoke clip, then keeps the pose cheap to render. After 1.5 s,
 * DisableColliders turns off the Collider and NavMeshObstacle. For roughly the first second,
 * Update zeroes locomotion. After that it periodically turns the Animator and LODGroup off beyond
 * half of noAnimDistance from the Player, and back on when closer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Rand = System.Random;

public class IdleSmokeKOBehavior : MelmevelBehavior {

  private Animator myAnimator;
  private MelmevelLocomotion locomotion;
  private Transform user;
  private float timeFromStart;
  private Person person;

  private Vector3 startPosition;
  private Quaternion startRotation;

  private Seat currentSeat;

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

    // Played for every person regardless of seat, with a 0.2 s blend.
    myAnimator.CrossFade("DeathSmoke", 0.2f);

    StartCoroutine(DisableColliders());
  }

  private IEnumerator DisableColliders()
  {
    // Used to avoid persons falling off seats
    yield return new WaitForSeconds(1.5f);
    GetComponent<Collider>().enabled = false;
    GetComponent<NavMeshObstacle>().enabled = false;
  }

  private void Update() {

    if (timeFromStart > 1.0f) {
      timeFromStart += Time.deltaTime;

      // Periodically do this
      if ((int) (timeFromStart*100) % 25 == 0) {
        // Reached while the truncated hundredths are a multiple of 25, a 0.01 s window every 0.25
        // s; for example, 1.75 gives 175 and runs.
        float floorDistance = Utils.FloorDistance(user.position, myTransform.position);
        // if more than half the distance for changing animation, disabled
        if (floorDistance > SimulationManager.simulationManagerInstance.noAnimDistance/2) {
          // Disabling only outside a transition keeps a blend from freezing halfway; the next
          // window tries again.
          if (myAnimator.enabled && !myAnimator.IsInTransition(0)) {
            myAnimator.enabled = false;
          }
          // LOD management
          if (myLODGroup) {
            // Only the component is toggled here; no Utils LOD helper is called.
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
        }
      }
    } else {
      timeFromStart += Time.deltaTime;
      locomotion.Do(0.0f, 0.0f);
    }
  }

  private void OnBecameVisible()
  {
    myAnimator.enabled = true;
    // Sends the timer back into the first phase, so locomotion is zeroed again for about half a
    // second.
    timeFromStart = 0.5f;
  }


  public override void SafelyDestroy() {
    if (myAnimator && myAnimator.enabled) {
      myAnimator.SetInteger("IdleVariant", 0);
    }
    base.SafelyDestroy();
  }
}
