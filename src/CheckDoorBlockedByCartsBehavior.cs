/*
 * Places a person at the AislePlace child of the target object and plays a check-door animation.
 * When the player stands close in front of them, the person speaks a recorded line, with an
 * optional subtitle, and looks at the user. During the first second the animation is triggered and
 * LateUpdate blends position and rotation toward AislePlace. After that, the animator is turned
 * off whenever the player is beyond the simulation's no-animation distance. Start widens the
 * obstacle and capsule radii. SafelyDestroy restores the capsule radius, sets the obstacle radius
 * to 0.2, stops the audio and clears lookAtUser.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

public class CheckDoorBlockedByCartsBehavior : MelmevelBehavior {

    private Animator animator;
    private MelmevelLocomotion locomotion;
    private Transform user;
    private float timeFromStart;
    private NavMeshObstacle obstacle;
    private CapsuleCollider capsule;
    
    private AudioSource myAudioSource;
    /// <summary>
    /// Saved before the widening in Start so SafelyDestroy can put it back.
    /// </summary>
    private float originalCapsuleRadius;
    private Person myPerson;

    private Transform aislePlace;
    /// <summary>
    /// While true, the voice line is never started. Start resets it to false.
    /// </summary>
    public bool noPlay;

    private void Start() {
        completed = false;
        animator = ((Animator)GetComponent("Animator"));
        animator.enabled = true;
        locomotion = new MelmevelLocomotion(animator);
        user = GameObject.FindGameObjectWithTag("Player").transform;
        timeFromStart=0;
        obstacle = ((NavMeshObstacle)GetComponent("NavMeshObstacle"));
        obstacle.radius = 0.3f;
        capsule = ((CapsuleCollider)GetComponent("CapsuleCollider"));
        originalCapsuleRadius = capsule.radius;
        capsule.radius = 0.35f;

        myAudioSource = ((AudioSource)GetComponent("AudioSource"));
        myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV6/English/NP_BlockingCarts");
        myAudioSource.loop = false;

        myPerson = GetComponent<Person>();

        // Requires that target names an active object with an AislePlace child.
        aislePlace = GameObject.Find(target).transform.FindChild("AislePlace");

        noPlay = false;
    }

    private void Update() {

        float distanceToUser = Utils.FloorDistance(user.position,transform.position);
        // After one second, distant people lose animation, but never in the middle of a
        // transition.
        if(timeFromStart>1f) {
          if (distanceToUser > SimulationManager.simulationManagerInstance.noAnimDistance && !animator.IsInTransition(0)) {
              animator.enabled = false;
          } else {
              animator.enabled = true;
          }
        } else {
          // The timer stops growing once it passes 1. It also serves as the blend factor in
          // LateUpdate.
          timeFromStart += Time.deltaTime;
          locomotion.Do(0,0);
          // The trigger is re-sent on every frame of the first second until the state is reached.
          if(!animator.GetCurrentAnimatorStateInfo(0).IsName("CheckDoorBlockedByCarts")) {
              animator.SetTrigger("EGCheckDoorBlockedByCarts");
          }
        }

        // Activate freebie if:
        // (1) Within reaching distance (1.3 meters) of the player
        float playerAngle = Vector3.Angle(user.forward, transform.position - user.position);
        // Playback needs the player within 1.3 m. In addition, one of two things must hold: the
        // player's z exceeds this person's z by more than 0.8 and the angle is under 120 degrees,
        // or the sideways gap is under 0.5 m and the angle is under 30 degrees. The angle is
        // measured between the player's facing and the direction from player to person. Example:
        // at 1 m away, 1 m ahead in z, with an angle of 100, the line plays.
        if (distanceToUser < 1.3f &&
            ((playerAngle < 120 && user.position.z > transform.position.z + 0.8f) || // Farther back and positioned straight in front of a passenger
             (playerAngle < 30 && Mathf.Abs(user.position.x - transform.position.x) < 0.5f))) { // Player is closely in front of a passenger
            // Activate the freebie
            if(!noPlay && !myAudioSource.isPlaying) {
                myAudioSource.Play();
                if(SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance) {
                    if(SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Questa uscita sembra bloccata! Controlla l'altra!");
                    } else {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("出口似乎堵住了! 看看其他的!");
                    }
                }
            }
            myPerson.lookAtUser = true;
        } else {
            myPerson.lookAtUser = false;
        }
        // The pointing bool is true only while the clip is between 1.5 and 5 seconds in.
        animator.SetBool("EGOPointOppositeExit", myAudioSource.isPlaying && myAudioSource.time > 1.5f && myAudioSource.time < 5f);
    }

    void LateUpdate() {
        // Lerp clamps its factor to 1. At 0.5 s the person moves halfway from the current pose
        // toward AislePlace; after 1 s they are pinned to it every frame.
        transform.position = Vector3.Lerp(transform.position, aislePlace.position, timeFromStart);
        transform.rotation = Quaternion.Lerp(transform.rotation, aislePlace.rotation, timeFromStart);
    }

    public override void SafelyDestroy() {
        animator.enabled = true;
        animator.SetBool("BlockedExit",false);
        myAudioSource.Stop();
        obstacle.radius = 0.2f;
        capsule.radius = originalCapsuleRadius;
        myPerson.lookAtUser = false;
        base.SafelyDestroy();
    }
}
