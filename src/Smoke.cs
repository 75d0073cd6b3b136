/*
 * Fades a smoke effect's material tint alpha from a base intensity, an optional SmokeSource
 * density and a gradual activation ramp. Awake registers with ThreatsManager, and Start then asks
 * for the closest fire, after fires have registered in their own Awake. Only objects with an
 * UnderSmoke child get tinted by fire proximity.
 */
using UnityEngine;

/// <summary>
/// Script based on the same logic of Fire.cs
/// </summary>

public class Smoke : MonoBehaviour 
{
	// Declarations
	private Transform transform;

	private float intensity;
	public bool activeAtStart;
	public float slowActivation;
	public float baseIntensity = 1.0f;
    
	private Material cabinSmokeMat, underSmokeMat;
	private ParticleSystem cabinSmoke, underSmoke;
    private Color settedCabinSmokeColor, settedUnderSMokeColor;
    private float startCabinSmokeAlpha;

    Fire closestFire;

    SmokeSource mySmokeSource;

    private float timeToFull = 5.0f;
    private Color baseMainColor = Utility.HexToColor("acacac"),  
		          tintMainColor = Utility.HexToColor("ac9477");

    private float maxFireDistance = 15.0f;

    private bool activated = true;

    private void Awake()
    {
        // Get components
        transform = GetComponent<Transform>();
        cabinSmoke = Utility.RecursiveSearch(transform, "Smoke").GetComponent<ParticleSystem>();
        // Renderer.material yields a per-renderer material copy, so tint changes stay on this
        // object.
        cabinSmokeMat = cabinSmoke.GetComponent<Renderer>().material;

        settedCabinSmokeColor = cabinSmokeMat.GetColor("_TintColor");
        startCabinSmokeAlpha = settedCabinSmokeColor.a;

        // Under smoke is used only in the bridge model
        var us = Utility.RecursiveSearch(transform, "UnderSmoke");
        if (us != null) {
	        underSmoke = us.GetComponent<ParticleSystem>();
	        underSmokeMat = underSmoke.GetComponent<Renderer>().material;
        }

        ThreatsManager.AddSmoke(this);

        SetActive(activeAtStart);
    }

    void Start()
    {
        // May be null when no fire is registered; Update checks for that.
        closestFire = ThreatsManager.GetClosestFire(transform.position);
    }

    void Update () 
	{
        if (mySmokeSource) {
            intensity = Mathf.Clamp01 (baseIntensity * mySmokeSource.density);
        }
        else {
            intensity = Mathf.Clamp01 (baseIntensity);
        }
                
		// tint the smoke according to the distance from a close fire
		float distance = 0f;
		if(closestFire != null && underSmoke != null) {
			// Example: a fire 6 units away at used intensity 1 gives (1 - 6/15) * 1 = 0.6; beyond
			// 15 units the value turns negative and Color.Lerp clamps it to the base color.
			distance = (1.0f - Vector3.Distance(transform.position, closestFire.transform.position)/maxFireDistance) * closestFire.GetUsedIntensity();
		}

		if(underSmoke != null) {
			settedCabinSmokeColor = Color.Lerp(baseMainColor, tintMainColor, distance);
		}
		// Alpha scales from zero to the material's starting alpha, so half the used intensity
		// gives half the start alpha.
		settedCabinSmokeColor.a = Mathf.Lerp (0.0f, startCabinSmokeAlpha, GetUsedIntensity());
		cabinSmokeMat.SetColor("_TintColor", settedCabinSmokeColor);
		if(underSmoke != null) {
			underSmokeMat.SetColor("_TintColor", settedCabinSmokeColor);
		}

        // increment the slow activation
        if(activated && slowActivation < 1.0f) 
        {
            // With timeToFull of 5 the ramp reaches 1 after about five seconds of activation.
            slowActivation += Time.deltaTime/timeToFull;
        }
	}

    /// <summary>
    /// The intensity, contemplating the fade up/fade down
    /// </summary>
	public float GetUsedIntensity() 
    {
		return intensity * slowActivation;
	}
    
	public void SetActive(bool active = true)
    {
		// Acts only on a state change; since activated starts true, SetActive(false) from Awake
		// turns emission off while SetActive(true) leaves it as is.
		if ((active && !activated) || (!active && activated)) 
        {			
			cabinSmoke.enableEmission = active;
			if(underSmoke != null) {
				underSmoke.enableEmission = active;
			}
            activated = active;
		}
	}

	private void SetIntensity(float value)
    {
		intensity = Mathf.Clamp01(value);
	}

    void OnTriggerEnter(Collider collider)
    {       
		SmokeSource ss = collider.GetComponent<SmokeSource>();
		if(ss) {
			mySmokeSource = ss;
		}

        SetActive(true);
    }

    void OnTriggerExit(Collider collider)
    {       
		// Cleared on any collider exit, so intensity falls back to baseIntensity alone.
		mySmokeSource = null;

        SetActive(false);
    }
}
