/*
 * Walks a person through inflating their life vest at a door before leaving onto a raft, with
 * Update acting as a small state machine on the Animator's base layer. The person first turns
 * toward the door through RotateAndExit, then waits until the door is free, claims it, and
 * triggers InflateAndExitOnRaft along with the inflate sound. While that state plays, the vest
 * neck blend shape is driven down. Once the state has ended, the person is marked inflated,
 * interaction is restored for a user passenger, and the door is released. SafelyDestroy does the
 * same release if interrupted.
 */
using UnityEngine;

public class InflateAndExitFLDoorOnRaftBehavior : MelmevelBehavior {

  private bool isRotating;
  private Door door;
  private bool completeAfterMoving;
  private Animator myAnimator;
  private string animationName;
  private Person myPerson;
  private UserControls myUserControls;
  private SkinnedMeshRenderer lifeVestNeck;
  private AudioSource myAudioSource;
  private bool removeAudioSource;
  /// <summary>
  /// True only after this behavior set door.free to false, so teardown frees only a door it took.
  /// </summary>
  private bool claimedDoor;

  private void Start() {
    completed = false;
    completeAfterMoving = false;
    isRotating = true;
    door = GameObject.Find(target).GetComponent<Door>();
    myAnimator = GetComponent<Animator>();
    myAnimator.enabled = true;
    myPerson = GetComponent<Person>();
    animationName = "InflateAndExitOnRaft";
    myPerson.chosenExit = target;
    myPerson.currentAisles.Clear();
    if (myPerson is UserPassenger) {
      myUserControls = GetComponent<UserControls>();
      if (myUserControls.enabled) {
        myUserControls.DisableInteraction(false);
      }
    }
    Transform LifeVestNeckFound = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest");
    if (LifeVestNeckFound) {
      lifeVestNeck = LifeVestNeckFound.GetComponent<SkinnedMeshRenderer>();
    }

    removeAudioSource = false;
    myAudioSource = GetComponent<AudioSource>();
    // If no AudioSource exists, one is added only when the person is within 5 floor units of the
    // Player, and it is flagged so it is destroyed afterwards.
    if (!myAudioSource && Utils.FloorDistance(GameObject.FindGameObjectWithTag("Player").transform.position, transform.position) < 5f) {
      myAudioSource = gameObject.AddComponent<AudioSource>();
      myAudioSource.maxDistance = 15f;
      removeAudioSource = true;
    }

    if (myAudioSource) {
      myAudioSource.clip = Resources.Load<AudioClip>("Sounds/LifeVest/InflateLifeVest");
      myAudioSource.volume = 0.7f;
      myAudioSource.loop = false;
    }
  }

  private void Update() {

    AnimatorStateInfo state = myAnimator.GetCurrentAnimatorStateInfo(0);
    if (state.IsName(animationName)) {
      // Having been in the inflate state once is what later lets the else branch finish.
      completeAfterMoving = true;

      // Unhide capsule
      if (lifeVestNeck) {
        // Between 0.33 and 0.66 the weight falls linearly from 100 to 0, for example
        // normalizedTime 0.495 gives 100 - 100*(0.165/0.33) = 50; from 0.66 on it is held at 0.
        if (state.normalizedTime > 0.33f && state.normalizedTime < 0.66f) {
          lifeVestNeck.SetBlendShapeWeight(0, 100f - 100 * ((myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime - 0.33f)/0.33f));
        } else if (state.normalizedTime > 0.6f) {
          lifeVestNeck.SetBlendShapeWeight(0, 0f);
        }
      }
    } else if (!state.IsName("TurnOnSpot") && !myAnimator.IsInTransition(0)) {
      // Reached only outside TurnOnSpot and outside any transition; completeAfterMoving set here
      // means the inflate state has already played and ended.
      if (completeAfterMoving) {

        // OK to remove audio source when done
        if (myAudioSource) {
          if (removeAudioSource) {
            Destroy(myAudioSource);
          } else {
            myAudioSource.volume = 1f;
          }
        }
        // Hide life vest capsule
        if (lifeVestNeck) {
          lifeVestNeck.SetBlendShapeWeight(0, 0f);
        }

        myPerson.hasInflatedLiveVest = true;
        if (myPerson is UserPassenger && myUserControls.enabled) {
          myUserControls.EnableInteraction();
        }
        door.free = true;
        completed = true;
      }
      else if (isRotating) {
        RotateAndExit();
      }
      else if (door.free) {
        door.free = false;
        claimedDoor = true;
        myAnimator.SetTrigger(animationName);

        // Start playing sound if it hasn't (not visible case)
        if (myAudioSource && !myAudioSource.isPlaying) {
          myAudioSource.Play();
        }
      }
    }
  }

  private void RotateAndExit() {
    float angle = Utils.FloorAngle(transform.rotation, door.transform.rotation);
    // Beyond 40 degrees the angle goes to the animator's Direction for turning. Between 5 and 40,
    // the transform is rotated by the whole angle in one step. Within 5, turning stops and the
    // door claim can follow.
    if (angle > 40f || angle < -40f) {
      isRotating = true;
      myAnimator.SetFloat("Direction", angle);
    } else if (angle > 5f || angle < -5f) {
      isRotating = true;
      myAnimator.SetFloat("Direction", 0f);
      transform.Rotate(new Vector3(0f, angle, 0f));
    } else {
      isRotating = false;
      myAnimator.SetFloat("Direction", 0f);
    }
  }

  public override void SafelyDestroy() {
    // Reset life vest and door info
    
    if (!completed) {
      // Even if interrupted, the vest is marked inflated and a door this person claimed is released
      // so other people are not blocked.
      myPerson.hasInflatedLiveVest = true;

      // OK to remove audio source when done
      if (myAudioSource) {
        if (removeAudioSource) {
          Destroy(myAudioSource);
        } else {
          myAudioSource.volume = 1f;
        }
      }
      // Hide life vest capsule
      if (lifeVestNeck) {
        lifeVestNeck.SetBlendShapeWeight(0, 0f);
      }

      if (myPerson is UserPassenger && myUserControls.enabled) {
        myUserControls.EnableInteraction();
      }
      if (claimedDoor) {
        door.free = true;
      }
    }
    base.SafelyDestroy();
  }
}
