using UnityEngine;

/// <summary>
/// An emergency light is the red light with the rotating glow. It usually has mesh of the flashing light with  the glow around it.
/// </summary>

public class EmergencyLightManager : MonoBehaviour 
{
	// Dichiarations
	private Transform transform;
	public bool activeAtStart;
	Material aMaterial;
	Material bMaterial;
	Color startAColor, startBColor, settedAColor, settedBColor;
	Utility.Fader switchFader = new Utility.Fader(0.5f);

	// Use this for initialization
	void Awake() 
	{
		transform = GetComponent<Transform>();
	}

	void Start()
	{		
		// Only the first two distinct shared materials are kept: the first renderer's becomes a,
		// the next differing one becomes b, and the loop stops there.
		foreach(Renderer r in GetComponentsInChildren<Renderer>()) 
		{
			Material mat = r.sharedMaterial;
			if(aMaterial == null) 
			{
				aMaterial = mat;
			}
			else if(bMaterial == null && aMaterial != mat) 
			{
				bMaterial = mat;
				break;
			}
		}
		
		// Start colours are saved so OnDestroy can restore them, because these are shared material
		// assets changed at runtime.
		startAColor = settedAColor = aMaterial.GetColor("_Color");
		
		if(bMaterial) 
		{
			startBColor = settedBColor = bMaterial.GetColor("_Color");
		}
		
		if(!activeAtStart) 
		{
			aMaterial.SetColor("_Color", Utility.black);
			if(bMaterial) 
			{
				bMaterial.SetColor("_Color", Utility.black);
			}
		}
		
		Off();
	}

	void Update () 
	{
		// Fade the materials while switching
		if(switchFader.IsFading) 
		{
			// Only alpha fades; the colour channels keep the values read at start.
			settedAColor.a = switchFader.GetCosValue();
			aMaterial.SetColor("_Color", settedAColor);
			
			if(bMaterial) 
			{
				settedBColor.a = switchFader.GetCosValue();
				bMaterial.SetColor("_Color", settedBColor);
			}
		}
	}
	
	public void On()
	{
		switchFader.StartFadeUp(1);
	}
	
	public void Off() 
	{
		switchFader.StartFadeDown(1);
	}
	
	void OnDestroy()
	{
		if(aMaterial)
		{
			aMaterial.SetColor("_Color", startAColor);
		}
		if(bMaterial) 
		{
			bMaterial.SetColor("_Color", startBColor);
		}
	}
}
