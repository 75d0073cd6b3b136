using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// Manages all the fire and smoke areas up to make easy and quick a resetting and ordering methods
/// </summary>

public class ThreatsManager : MonoBehaviour
{
    private static ThreatsManager _instance;

    Fire[] allFire;
    Smoke[] allSmoke;
    bool convertedFire;
    bool convertedSmoke;

    ArrayList allFireArray = new ArrayList();
    ArrayList allSmokeArray = new ArrayList();

    /// <summary>
    /// Reading instance creates the manager from its prefab if none exists, so any static call can
    /// spawn it.
    /// </summary>
    public static ThreatsManager instance
    {
        get
        {
            Initialize();

            return _instance;
        }
    }

    /// <summary>
    /// Instance the prefab if needed
    /// </summary>
    public static void Initialize()
    {
        if (_instance == null)
        {
            _instance = Utility.Instantiate("Prefabs/ThreatsManager").GetComponent<ThreatsManager>();
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        // This freezes the registration lists into arrays; a Fire or Smoke whose Awake runs after
        // this is never tracked.
        if (!instance.convertedFire) ConvertFireArray();
        if (!instance.convertedSmoke) ConvertSmokeArray();
    }

    void OnDestroy()
    {
        // It is cleared so the next access creates a fresh manager.
        _instance = null;
    }

    private static void ConvertFireArray()
    {
        instance.convertedFire = true;

        instance.allFire = new Fire[instance.allFireArray.Count];
        instance.allFireArray.CopyTo(instance.allFire);
        // Nulling the list turns later AddFire calls into no-ops.
        instance.allFireArray = null;
    }

    private static void ConvertSmokeArray()
    {
        instance.convertedSmoke = true;
        
        instance.allSmoke = new Smoke[instance.allSmokeArray.Count];
        instance.allSmokeArray.CopyTo(instance.allSmoke);
        instance.allSmokeArray = null;
    }

    public static void AddFire(Fire fire)
    {
        if (instance.allFireArray != null) instance.allFireArray.Add(fire);
    }

    public static void AddSmoke(Smoke smoke)
    {
        if (instance.allSmokeArray != null) instance.allSmokeArray.Add(smoke);
    }

    /// <summary>
    /// Deactivate all the fire and smoke initially
    /// </summary>
    public static void Reset()
    {
		// The arrays exist only after conversion, and destroyed entries compare equal to null, so
		// both are skipped. Only SetActive(false) is called, so fade levels follow each type's own
		// rule.
		if(instance.allFire != null) {
		    for (int i = 0; i < instance.allFire.Length; i++)
		    {
		        if(instance.allFire[i] != null) instance.allFire[i].SetActive(false);

		    }
		}
	    if (instance.allSmoke != null) {
	        for (int i = 0; i < instance.allSmoke.Length; i++) {
                if(instance.allSmoke[i] != null) instance.allSmoke[i].SetActive(false);
            }
	    }
	    
	}

    /// <summary>
    /// Get the distance of the closest fizone and set its intensity
    /// </summary>
    public static float GetDistanceClosestFire(Vector3 position, out float intensity)
    {
        if(!instance.convertedFire) ConvertFireArray();

        // -1 means none was found; with no fires it returns -1 and intensity 0.
        float closestValue = -1;
        intensity = 0;
        if (instance.allFire.Length == 0) return -1;

        for (int i = 0; i < instance.allFire.Length; i++)
        {
            if (instance.allFire[i] == null) continue;

            float value = Vector3.Distance(position, instance.allFire[i].transform.position);

            // On equal distance the earlier entry wins.
            if (closestValue == -1 || value < closestValue)
            {
                closestValue = value;
                intensity = instance.allFire[i].GetUsedIntensity();
            }
        }

        return closestValue;
    }
    
    /// <summary>
    /// Get the closest fire to the given position
    /// </summary>
    public static Fire GetClosestFire(Vector3 position)
    {
        if(!instance.convertedFire) ConvertFireArray();

        float closestValue = -1;
        int index = -1;
        // It returns null when no fires are registered, or none is left.
        if (instance.allFire.Length == 0) return null;

        for (int i = 0; i < instance.allFire.Length; i++)
        {
            if (instance.allFire[i] == null) continue;

            float value = Vector3.Distance(position, instance.allFire[i].transform.position);

            if (closestValue == -1 || value < closestValue)
            {
                closestValue = value;
                index = i;
            }
        }

        return index == -1 ? null : instance.allFire[index];
    }
    
    /// <summary>
    /// Get the distance of the closest active smoke area and set its intensity
    /// </summary>
    public static float GetDistanceClosestSmoke(Vector3 position, out float intensity)
    {
        if(!instance.convertedSmoke) ConvertSmokeArray();

        float closestValue = -1;
        intensity = 0;
        if (instance.allSmoke.Length == 0) return -1;

        for (int i = 0; i < instance.allSmoke.Length; i++)
        {
            // If this smoke area is not activated we skip it.
            if (instance.allSmoke[i].GetUsedIntensity() <= 0) continue;

            float value = Vector3.Distance(position, instance.allSmoke[i].transform.position);

            if (closestValue == -1 || value < closestValue)
            {
                closestValue = value;
                intensity = instance.allSmoke[i].GetUsedIntensity();
            }
        }
        
        return closestValue;
    }
}
