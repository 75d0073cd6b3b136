/*
 * Runs a crew member's greeting at the start of the simulation. For the first second it holds
 * locomotion at zero and forces the GoRightSlow state. After that, it disables the animator
 * whenever the user is farther than noAnimDistance and no transition is running. The first time
 * the user comes within 1.5 units while no audio is playing, it plays a welcome clip once and may
 * start a subtitle. Start shrinks the obstacle and capsule radii and makes the person look at the
 * user. SafelyDestroy re-enables the animator, stops the audio and restores the capsule radius and
 * look-at flag.
 */
using UnityEngine;
using UnityEngine.AI;


/// <summary>
/// A small greeting behavior for the start of the simulation.
/// </summary>
public class WelcomeOnBoardBehavior : MelmevelBehavior {
    private Animator animator;
    private MelmevelLocomotion locomotion;
    private Transform user;
    /// <summary>
    /// Seconds since Start, counted only until it passes 1.
    /// </summary>
    private float timeFromStart;
    private NavMeshObstacle obstacle;
    private CapsuleCollider capsule;
    private AudioSource myAudioSource;
    private AudioClip myAudioClip;
    private float originalCapsuleRadius;
    private Person myPerson;
    private bool played;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {
        completed = false;

        animator = GetComponent<Animator>();
        animator.enabled = true;
        locomotion = new MelmevelLocomotion(animator);

        user = GameObject.FindGameObjectWithTag("Player").transform;
        timeFromStart = 0;
        obstacle = GetComponent<NavMeshObstacle>();
        obstacle.radius = 0.2f;
        capsule = GetComponent<CapsuleCollider>();
        originalCapsuleRadius = capsule.radius;
        capsule.radius = 0.25f;

        myAudioSource = GetComponent<AudioSource>();
        myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/English/FAf_Welcome");
        myAudioSource.loop = false;
        myAudioSource.pitch = 1;
        myAudioSource.volume = 1;
        myAudioSource.minDistance = 1;

        myPerson = GetComponent<Person>();
        myPerson.lookAtUser = true;
        played = false;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {

        float distanceToUser = Utils.FloorDistance(user.transform.position, transform.position);

        if (timeFromStart > 1.0f) {
            // The transition check keeps the animator running until a transition finishes, even
            // when the user is far away.
            if (distanceToUser > SimulationManager.simulationManagerInstance.noAnimDistance && !animator.IsInTransition(0))
            {
                animator.enabled = false;
            }
            else
            {
                animator.enabled = true;
            }
        }
        else {
            timeFromStart += Time.deltaTime;
            locomotion.Do(0f, 0f);
            // Animator.Play restarts the state, so it is called only when the state is not already
            // current.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("GoRightSlow"))
                animator.Play("CrewSpecific.GoRightSlow");
        }

        if (!myAudioSource.isPlaying && distanceToUser < 1.5f && !played)
        {
            myAudioSource.Play();
            if (SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance)
            {
                if (SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                {
                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("欢迎光临!");
                }
                else
                {
                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("欢迎光临!");
                }

            }

            // Stays true for the rest of the behavior's life, so the greeting does not repeat even
            // if the user walks away and back.
            played = true;
        }
    }

    public override void SafelyDestroy() {
        // The animator may have been disabled by distance, so it is switched back on before its
        // flag is cleared.
        animator.enabled = true;
        animator.SetBool("BlockedExit", false);
        myAudioSource.Stop();
        obstacle.radius = 0.2f;
        capsule.radius = originalCapsuleRadius;
        myPerson.lookAtUser = false;
        base.SafelyDestroy();
    }

}
