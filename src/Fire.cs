using UnityEngine;

/// <summary>
/// Manages a fire and its particular setting, as well manages a start/gradual fading up of the fire
/// </summary>

public class Fire : MonoBehaviour {
    // Declarations
    [HideInInspector]
    public Transform transform;
    private AudioSource audio;

    public bool activeAtStart;
    public float slowActivation;
    public float intensity = 1.0f;

    private Color baseMainColor, settedFireColor;
    private ParticleSystem flame, sparks, fireCloud;
    private Light pointLight;
    private float startLightIntensity;

    private float timeToFull = 1.0f;
    private bool activated = true;

    private void Awake()
    {
        // Get components
        transform = GetComponent<Transform>();
        audio = GetComponent<AudioSource>();
        flame = Utility.RecursiveSearch(transform, "Flame").GetComponent<ParticleSystem>();
        sparks = Utility.RecursiveSearch(transform, "Sparks").GetComponent<ParticleSystem>();
        fireCloud = Utility.RecursiveSearch(transform, "FireCloud").GetComponent<ParticleSystem>();
        pointLight = Utility.RecursiveSearch(transform, "Light").GetComponent<Light>();

        startLightIntensity = pointLight.intensity;

        // Randomize audio
        audio.pitch = Random.Range(0.8f, 1.2f);
        // A random pitch and start point keep several fires from sounding in step.
        audio.time = Random.Range(0.0f, audio.clip.length);

        // This must run in Awake, because once ThreatsManager converts its list, later AddFire
        // calls are ignored.
        ThreatsManager.AddFire(this);

        // This is read before SetActive, which calls SetProperties and overwrites this colour's
        // alpha.
        baseMainColor = flame.startColor;
        // activated starts true, so SetActive(true) does nothing here, hence the manual start
        // below; SetActive(false) stops emission and zeroes the fade.
        SetActive(activeAtStart);

        // Force update
        if (activeAtStart)
        {
            // Volume starts at 0; the next Update raises it with the fade.
            audio.volume = 0.0f;
            audio.Play();
            pointLight.enabled = true;
        }
    }

    void Update ()
    {
        intensity = Mathf.Clamp01(intensity);
        SetProperties();
        
        // increment the slow activation
        if(activated && slowActivation < 1.0f) 
        {
            // This can overshoot 1 by one frame's step, e.g. 0.99 + 0.02 = 1.01; with timeToFull
            // of 1 the fade takes about a second.
            slowActivation += Time.deltaTime/timeToFull;
        }
    }

    /// <summary>
    /// Alter the colours and emission particles on the fire
    /// </summary>
    void SetProperties()
    {
        // we set the properties, considering the slow activation
        baseMainColor.a = GetUsedIntensity();

        // Adjust particles
        flame.startColor = baseMainColor;
        sparks.startColor = baseMainColor;
        fireCloud.startColor = baseMainColor;

        // Adjust light
        pointLight.intensity = startLightIntensity * GetUsedIntensity();
        
        // Adjust sound
        audio.volume = GetUsedIntensity();
    }
    
    /// <summary>
    /// The intensity, contemplating the fade up/fade down
    /// </summary>
    public float GetUsedIntensity() 
    {
        return intensity * slowActivation;
    }

    /// <summary>
    /// Activate or deactivate the fire
    /// </summary>
    public void SetActive(bool active = true)
    {
        // It acts only on a change of state, so repeated triggers don't restart the audio or reset
        // the fade.
        if ((active && !activated) || (!active && activated))
        {
            // Force update
            SetProperties();

            flame.enableEmission = active;
            sparks.enableEmission = active;
            fireCloud.enableEmission = active;
            pointLight.enabled = active;

            if (active) 
            {
                audio.Play();
            }
            else
            {
                audio.Stop();

                // Reset fade value
                slowActivation = 0.0f;
            }

            activated = active;
        }
    }

    private void SetIntensity(float value)
    {
        intensity = Mathf.Clamp01(value);
    }

    /// <summary>
    /// Used to activate the fire when the player is nearby
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {       
        SetActive(true);
    }

    /// <summary>
    /// Used to deactivate the fire when the player leave the area
    /// </summary>
    void OnTriggerExit(Collider collider)
    {       
        SetActive(false);
    }
}
