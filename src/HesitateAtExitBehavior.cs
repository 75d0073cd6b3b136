/*
 * Keeps a person standing at an exit door, hesitating. For the first second their locomotion is
 * zeroed and the HesitatingAtExit flag is set, while LateUpdate pulls them onto the door's
 * AislePlace child. When the player is close and facing them, a hesitation clip chosen from the
 * target name and the isNonFearful setting plays and the person looks at the user. Start changes
 * the navmesh obstacle and collider radii, and SafelyDestroy restores them.
 */
using UnityEngine;
using UnityEngine.AI;

public class HesitateAtExitBehavior : MelmevelBehavior {

	private Animator animator;
	private MelmevelLocomotion locomotion;
	private Transform user;
	private float timeFromStart;
	private NavMeshObstacle obstacle;
	private CapsuleCollider capsule;

    private AudioSource myAudioSource;

    private float originalCapsuleRadius;

    private Person myPerson;

    private Transform aislePlace;

    // Use this for initialization
    void Start()
    {
        completed = false;

        animator = GetComponent<Animator>();
        animator.enabled = true;

        locomotion = new MelmevelLocomotion(animator);

        user = GameObject.FindGameObjectWithTag("Player").transform;
        timeFromStart = 0f;

        obstacle = GetComponent<NavMeshObstacle>();
        obstacle.radius = 0.3f;

        capsule = GetComponent<CapsuleCollider>();
        originalCapsuleRadius = capsule.radius;
        capsule.radius = 0.35f;

        myAudioSource = GetComponent<AudioSource>();
        // A target name containing "post" selects the post-hesitation clips; the non-fearful
        // setting then picks the NF variant in either case.
        if (target.Contains("post"))
        {
            if (((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).isNonFearful) //Removed .GetType()==typeof(EvacGame) comparison bec it messes with earlier versions that don't have the isNonFearful field)
            {
                myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/PS_Hesitating_Post_NF");
            }
            else
            {
                myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/PS_Hesitating_Post");
            }
        }
        else if (((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).isNonFearful)
        {
            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/PS_Hesitating_Pre_NF");
        }
        else
        {
            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/PS_Hesitating_Pre");
        }
        myAudioSource.loop = false;

        myPerson = GetComponent<Person>();

        aislePlace = GameObject.Find(target).transform.FindChild("AislePlace");
	}
	
	// Update is called once per frame
	void Update()
    {
        float distance = Utils.FloorDistance(user.transform.position, transform.position);

        if (timeFromStart > 1)
        {
            // After the first second, the animator is switched off beyond noAnimDistance from the
            // player, but never in the middle of a transition.
            if (distance > SimulationManager.simulationManagerInstance.noAnimDistance && !animator.IsInTransition(0))
            {
                animator.enabled = false;
            }
            else
            {
                animator.enabled = true;
            }
        }
        else
        {
            timeFromStart += Time.deltaTime;
            locomotion.Do(0, 0);
            animator.SetBool("HesitatingAtExit", true);
        }

        float angle = Vector3.Angle(user.transform.forward, transform.position - user.transform.position);
        // The clip plays only when the user is within 1.2 floor units and this person lies within
        // 30 degrees of the user's facing direction. It is not restarted while it is still
        // playing.
        if (distance < 1.2f && angle < 30)
        {
            if (!myAudioSource.isPlaying)
            {
                myAudioSource.Play();
            }
            myPerson.lookAtUser = true;
        }
        else
        {
            myPerson.lookAtUser = false;
        }
	}

    void LateUpdate()
    {
        // timeFromStart serves as the Lerp fraction, which Unity clamps to 1. During the first
        // second the person covers part of the remaining way each frame, for example half at 0.5
        // seconds, and after that they snap fully onto AislePlace every frame.
        transform.position = Vector3.Lerp(transform.position, aislePlace.position, timeFromStart);
        transform.rotation = Quaternion.Lerp(transform.rotation, aislePlace.rotation, timeFromStart);
    }

    public override void SafelyDestroy()
    {
        animator.enabled = true;
        animator.SetBool("HesitatingAtExit", false);
        myAudioSource.Stop();
        // The obstacle radius goes back to a fixed 0.2, while the capsule gets its saved original
        // radius.
        obstacle.radius = 0.2f;
        capsule.radius = originalCapsuleRadius;
        myPerson.lookAtUser = false;
        base.SafelyDestroy();
    }
}
