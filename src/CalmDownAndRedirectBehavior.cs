/*
 * Keeps a passenger in a calm-down pose beside a redirect collider. While the user stands inside
 * that collider, the passenger turns to the user, switches to the redirect animation and plays a
 * redirect clip once for each stay. Start finds the collider by the name "RedirectCollider" plus
 * target, snaps the passenger to it and loads the clip. Update polls the collider's userIsIn flag
 * every frame. Each new stay logs a wrong-direction non-fatal error at the player's position and
 * may start a subtitle. SafelyDestroy clears both animator flags before the base cleanup.
 */
using UnityEngine;

/// <summary>
/// Makes a passenger say Redirect Clip. A redirect collider must be placed in the scene with the same Target as this behavior
/// </summary>
public class CalmDownAndRedirectBehavior : MelmevelBehavior {
    private Person myCharacter;
    private Animator animator;

    private AudioSource myAudioSource;
    /// <summary>
    /// Guards the log, play and subtitle so they happen once per stay of the user in the collider;
    /// the else branch of Update clears it when the user leaves, so the next entry logs and plays
    /// again.
    /// </summary>
    private bool playedOnceR;
    private bool playedOnceN;
    /// <summary>The redirect collider.</summary>
    private RedirectCollider redirectCollider;
    private float originalCapsuleRadius;

    private AudioClip redirectClip;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {
        myCharacter = GetComponent<Person>();
        animator = GetComponent<Animator>();
        animator.enabled = true;
        playedOnceR = false;
        playedOnceN = false;
        myAudioSource = GetComponent<AudioSource>();
        myAudioSource.loop = true;
        animator.SetBool("EGOCalmDown", true);
        GameObject rColl = GameObject.Find("RedirectCollider" + target);
        if (rColl) {
            redirectCollider = rColl.GetComponent<RedirectCollider>();
            // Places the passenger one unit below the collider and copies its rotation; if no
            // object with that name exists, redirectCollider stays null and Update never takes the
            // redirect branch.
            transform.position = new Vector3(redirectCollider.transform.position.x, redirectCollider.transform.position.y - 1, redirectCollider.transform.position.z);
            transform.rotation = redirectCollider.transform.rotation;
        }

        redirectClip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/English/RP9");
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {
        if (redirectCollider && redirectCollider.userIsIn) {

            myCharacter.lookAtUser = true;
            animator.SetBool("EGORedirect", true);

            // Clip and loop are reassigned on every frame the user is inside, but only the first
            // frame of a stay calls Play.
            myAudioSource.clip = redirectClip;
            myAudioSource.loop = false;

            if (!playedOnceR) {

                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, GameObject.FindGameObjectWithTag("Player").transform.position, EvacGameErrorManager.NonFatalErrorCause.WrongDirection));

                myAudioSource.Play();

                if (SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance)
                {
                    if (SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                    {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("L'uscita più vicina è da quella parte!");
                    }
                    else
                    {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("最近的出口在那边!");
                    }

                }

                playedOnceR = true;
            }
            playedOnceN = false;
        }
        else {
            myCharacter.lookAtUser = false;
            animator.SetBool("EGORedirect", false);
            myAudioSource.loop = false;
            playedOnceR = false;
        }
    }

    public override void SafelyDestroy() {
        animator.SetBool("EGORedirect", false);
        animator.SetBool("EGOCalmDown", false);
        myAudioSource.loop = false;
        base.SafelyDestroy();
    }
}
