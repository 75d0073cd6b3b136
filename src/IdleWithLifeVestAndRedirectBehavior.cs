/*
 * Holds a passenger in the life-vest idle pose with a smaller capsule. When the user stands inside
 * the matching redirect collider, the passenger turns to the user, plays the redirect animation
 * and a life-vest clip, logs a wrong-direction error and may show a subtitle, once per stay. Start
 * looks up the collider named "RedirectCollider" plus target and takes its x and z, together with
 * its RPlaceholder child's rotation, as the target pose. Update eases the passenger toward that
 * pose during roughly the first second. SafelyDestroy restores the capsule radius and clears both
 * animator flags.
 */
using UnityEngine;

public class IdleWithLifeVestAndRedirectBehavior : MelmevelBehavior {
    private Person myCharacter;
    private Animator animator;
    private AudioSource myAudioSource;
    private bool playedOnce;
    private CapsuleCollider myCapsuleCollider;
    /// <summary>The redirect collider.</summary>
    private RedirectCollider redirectCollider;
    /// <summary>
    /// Radius read in Start before it is shrunk to 0.4, and written back in SafelyDestroy.
    /// </summary>
    private float originalCapsuleRadius;
    /// <summary>
    /// Seconds since Start, used as the growing interpolation factor; the easing stops once it
    /// reaches 1.
    /// </summary>
    private float time;
    private Vector3 rPos;
    private Quaternion rRot;

    void Start() {
        myCharacter = GetComponent<Person>();
        animator = GetComponent<Animator>();
        animator.enabled = true;
        playedOnce = false;
        myAudioSource = GetComponent<AudioSource>();
        myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/English/RP_LifeVest");
        myAudioSource.loop = false;
        animator.SetBool("IdleWithLifeVest", true);
        myCapsuleCollider = GetComponent<CapsuleCollider>();
        originalCapsuleRadius = myCapsuleCollider.radius;
        myCapsuleCollider.radius = 0.4f;
        rPos = transform.position;
        rRot = transform.rotation;
        GameObject rColl = GameObject.Find("RedirectCollider" + target);
        if (rColl) {
            redirectCollider = rColl.GetComponent<RedirectCollider>();
            // Keeps the passenger's own height, so only the horizontal position moves toward the
            // collider.
            rPos = new Vector3(rColl.transform.position.x, transform.position.y, rColl.transform.position.z);
            rRot = rColl.transform.Find("RPlaceholder").rotation;
        }
        time = 0.0f;
    }

    void Update() {
        if (redirectCollider && redirectCollider.userIsIn) {

            myCharacter.lookAtUser = true;
            animator.SetBool("EGORedirect", true);

            // Limits the log, clip and subtitle to the first frame of each stay; the else branch
            // clears the flag when the user leaves.
            if (!playedOnce) {
                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, GameObject.FindGameObjectWithTag("Player").transform.position, EvacGameErrorManager.NonFatalErrorCause.WrongDirection));

                myAudioSource.Play();

                if (SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance)
                {
                    if (SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                    {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("L'uscita più vicina è dall'altra parte! Di là!");
                    }
                    else
                    {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("最近的出口不在这个方向.那边!");
                    }

                }
                playedOnce = true;

            }
        }
        else {
            myCharacter.lookAtUser = false;
            animator.SetBool("EGORedirect", false);
            playedOnce = false;
        }

        // Lerp starts from the current pose with a growing factor, so the move eases in and
        // reaches the target when time hits 1; with no collider found, rPos and rRot hold the
        // starting pose.
        if (time < 1.0f) {
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(transform.position, rPos, time);
            transform.rotation = Quaternion.Slerp(transform.rotation, rRot, time);
        }
    }

    public override void SafelyDestroy() {
        myCapsuleCollider.radius = originalCapsuleRadius;
        animator.SetBool("IdleWithLifeVest", false);
        animator.SetBool("EGORedirect", false);
        base.SafelyDestroy();
    }
}
