/*
 * Randomizes a crew model once in Awake. It shows one random hair mesh, tints and textures the
 * body skin, textures the chosen hair, applies a scale that depends on the female flag, and starts
 * the animator at a random normalized time.
 */
using UnityEngine;

public class CrewPersonalizationManager : MonoBehaviour {
	
	public Transform[] hair;
	public Texture2D[] skinTextures, hairTextures;
	public bool female;
	
	Animator animator;

	int hairEnabled;
	
	// Use this for initialization
	void Awake () {
		hairEnabled = EnableOne(hair);
		
		// A random t between 0.4 and 1 blends a dark tone toward white. For example, at t = 0.4
		// red is (83 + 0.4·172)/255 ≈ 0.595, which becomes about 0.675 after the red boost below.
		Color skinColor = Color.Lerp(FloatColor(83,70,70), FloatColor(255,255,255), Random.Range(.4f, 1));
		
		skinColor.r = skinColor.r + 0.08f;
		
		Customize(transform.Find("Body"), skinTextures, 0, skinColor);
		
		if (hair.Length > 0)
			Customize(hair[hairEnabled], hairTextures, 0, Color.white);
		
		float scale;
		// Female scale falls between 0.9825 and 1.0385; male scale falls between 0.95 and 1.0.
		if (female)
			scale = 1 + .035f*Random.Range(-0.5f,1.1f);
		else 
			scale = 1 + .05f*Random.Range(-1f,0);
		
		transform.localScale = new Vector3(scale, scale, scale);
		
		animator = GetComponent<Animator>();
		animator.ForceStateNormalizedTime(Random.Range(0f,1f));
	}
	
	int EnableOne(Transform[] objects){
		// Exactly one renderer stays enabled, and its index is returned for later customization;
		// with an empty array the index is 0 and the loop does nothing.
		int num = Random.Range(0,objects.Length);
		for(int i=0; i < objects.Length; i++){
			if (i != num){
				objects[i].GetComponent<Renderer>().enabled = false;
			} else {
				objects[i].GetComponent<Renderer>().enabled = true;
			}
		}
		return num;
	}
	
	void Customize(Transform subtransform, Texture2D[] texture, int materialIndex, Color color){
		int num = Random.Range(0,texture.Length);
		// Material 0 is always customized; material 1 is customized only when the renderer has
		// exactly two materials.
		if (materialIndex == 0 || (materialIndex == 1 && subtransform.GetComponent<Renderer>().materials.Length == 2)) {
			subtransform.GetComponent<Renderer>().materials[materialIndex].mainTexture = texture[num];
			subtransform.GetComponent<Renderer>().materials[materialIndex].color = color;
		}
	}
	
	private Color FloatColor(int red, int green, int blue){
		return new Color(red/255.0f, green/255.0f, blue/255.0f);	
	}
}
