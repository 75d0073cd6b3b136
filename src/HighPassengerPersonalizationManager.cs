/*
 * Randomizes a passenger's look at startup. For the up, mid and down slots, and for head and hair,
 * it keeps one randomly chosen renderer on and turns the rest off, then gives the chosen parts a
 * random texture and a tint. Clothing tints come from GarmentManager by gender, skin is a random
 * blend toward white, and one random blend-shape weight goes on the body meshes. The chosen
 * indices are kept so RecolorClothes can later retint the same visible parts. Update turns on the
 * hurt visuals once, when the global hurt flag is set.
 */
using System;
using UnityEngine;

public class HighPassengerPersonalizationManager : PassengerPersonalizationManager
{
    /// <summary>
    /// Holds one body variant: its three slot transforms and the outfit textures that fit them;
    /// each slot takes its outfit textures from the variant whose index it chose.
    /// </summary>
    [Serializable]
    public class CharacterVariant
    {
        public Transform up;
        public Transform mid;
        public Transform down;
        public Texture2D[] outfits;
    }
    public CharacterVariant[] variants;

    Transform[] up;
    Transform[] mid;
    Transform[] down;
    Texture2D[][] outfits;

    public Transform[] head;
    public Transform[] hair;
    public Texture2D[] headTextures;
    public Texture2D[] hairTextures;

    /// <summary>
    /// Set by EnableOne in Awake; RecolorClothes reads them, so it must run after Awake.
    /// </summary>
    int upEnabled, midEnabled, downEnabled, headEnabled, hairEnabled;

    protected SkinnedMeshRenderer[] bodyParts;

    protected override void Awake()
    {
        highQuality = true;

        up = new Transform[variants.Length];
        mid = new Transform[variants.Length];
        down = new Transform[variants.Length];
        outfits = new Texture2D[variants.Length][];

        // Splits the variants into per-slot arrays so each slot is picked on its own; an up from
        // one variant can appear with a mid from another.
        for (int i = 0; i < variants.Length; i++)
        {
            up[i] = variants[i].up;
            mid[i] = variants[i].mid;
            down[i] = variants[i].down;
            outfits[i] = variants[i].outfits;
        }

        upEnabled = EnableOne(up);
        midEnabled = EnableOne(mid);
        downEnabled = EnableOne(down);
        headEnabled = EnableOne(head);
        hairEnabled = EnableOne(hair);

        Color[] colors;
        if (female)
        {
            colors = GarmentManager.CalculateClothesColors(GarmentManager.Gender.Female);
        }
        else
        {
            colors = GarmentManager.CalculateClothesColors(GarmentManager.Gender.Male);
        }

        // Material 0 of each visible clothing part gets a random texture from its own variant's
        // outfits; colors must hold at least three entries.
        Customize(up[upEnabled], outfits[upEnabled], 0, colors[0]);
        Customize(mid[midEnabled], outfits[midEnabled], 0, colors[1]);
        Customize(down[downEnabled], outfits[downEnabled], 0, colors[2]);


        // The random factor runs from 0.4 to 1, so skin ranges from 60% dark base plus 40% white
        // up to pure white.
        Color skinColor = Color.Lerp(FloatColor(83, 70, 70), FloatColor(255, 255, 255), UnityEngine.Random.Range(0.4f, 1f));

        // Skin lightning
        skinColor.r += 0.08f;

        // Skin goes on material 1 of the clothing parts, which Customize changes only when the
        // renderer has exactly two materials, and on material 0 of the head.
        Customize(up[upEnabled], headTextures, 1, skinColor);
        Customize(mid[midEnabled], headTextures, 1, skinColor);
        Customize(down[downEnabled], headTextures, 1, skinColor);
        Customize(head[headEnabled], headTextures, 0, skinColor);


        if (hair.Length > 0)
        {
            Customize(hair[hairEnabled], hairTextures, 0, Color.white);
            // The hair's second material takes the top's outfit textures and color, so it matches
            // the shirt.
            Customize(hair[hairEnabled], outfits[upEnabled], 1, colors[0]);
        }


        bodyParts = GetComponentsInChildren<SkinnedMeshRenderer>();

        // One weight from 0 to 70 is shared by every body part so their shapes agree; meshes
        // without blend shapes and the part named LifeVest are skipped.
        float importance = UnityEngine.Random.Range(0f, 70f);
        foreach (SkinnedMeshRenderer part in bodyParts)
        {
            if (part.sharedMesh && part.sharedMesh.blendShapeCount > 0 && part.name != "LifeVest")
            {
                part.SetBlendShapeWeight(0, importance);
            }
        }

        // Base setup runs only after all customization is done.
        base.Awake();
    }


    protected void Update()
    {
        // hurtEnabled is set first so this block runs once; the head blend shape is applied even
        // when localEnableHurt is false.
        if (!hurtEnabled && globalEnableHurt)
        {
            hurtEnabled = true;
            if (localEnableHurt)
            {
                EnableHurt();
            }
        
            for (int i = 0; i < bodyParts.Length; i++)
            {
                if (bodyParts[i].name.Contains("HEAD"))
                {
                    // Only head meshes with exactly four blend shapes get an expression: an object
                    // named Passenger redirect uses shape 2, any other uses shape 3.
                    if (bodyParts[i].sharedMesh && bodyParts[i].sharedMesh.blendShapeCount == 4)
                    {
                        if (name == "Passenger redirect")
                        {
                            bodyParts[i].SetBlendShapeWeight(2, 100);
                        }
                        else
                        {
                            bodyParts[i].SetBlendShapeWeight(3, 100);
                        }
                    }
                }
            }
        }
    }


    protected void EnableHurt()
    {
        for (int i = 0; i < bodyParts.Length; i++)
        {
            for (int j = 0; j < bodyParts[i].materials.Length; j++)
            {
                if (bodyParts[i].name.Contains("HEAD"))
                {
                    // Reseeding from the object's name hash just before the pick makes the hurt
                    // texture depend only on the name, so passengers with the same name get the
                    // same texture.
                    UnityEngine.Random.seed = Mathf.Abs(Animator.StringToHash(name)) % 5000;
                    bodyParts[i].materials[j].SetTexture("_Hurt", hurtTextures[UnityEngine.Random.Range(0, hurtTextures.Length)]);
                }
            }
        }
    }


    private int EnableOne(Transform[] objects)
    {
        // Needs a non-empty array in which every object has a Renderer; exactly one renderer is
        // left enabled.
        int chosen = UnityEngine.Random.Range(0, objects.Length);
        for (int j = 0; j < objects.Length; j++)
        {
            if (j == chosen)
            {
                objects[j].GetComponent<Renderer>().enabled = true;
            }
            else
            {
                objects[j].GetComponent<Renderer>().enabled = false;
            }
        }
        return chosen;
    }


    private void Customize(Transform transform, Texture2D[] texture, int materialIndex, Color color)
    {
        // A new random texture is picked on every call, so recoloring also reshuffles the texture.
        // For example, materialIndex 1 on a renderer with three materials changes nothing.
        int chosen = UnityEngine.Random.Range(0, texture.Length);

        if (materialIndex == 0 || (materialIndex == 1 && transform.GetComponent<Renderer>().materials.Length == 2))
        {
            transform.GetComponent<Renderer>().materials[materialIndex].SetTexture("_Diffuse", texture[chosen]);
            transform.GetComponent<Renderer>().materials[materialIndex].SetColor("_MainColor", color);
        }
    }


    public void RecolorClothes(float hue, float saturation, float brightness)
    {
        // All three garments get the same HSB color.
        var top = new HSBColor(hue, saturation, brightness);
        var pants = new HSBColor(hue, saturation, brightness);
        var socks = new HSBColor(hue, saturation, brightness);


        Customize(up[upEnabled], outfits[upEnabled], 0, top.ToColor());
        Customize(mid[midEnabled], outfits[midEnabled], 0, pants.ToColor());
        Customize(down[downEnabled], outfits[downEnabled], 0, socks.ToColor());

        if (hair.Length > 0)
        {
            Customize(hair[hairEnabled], outfits[upEnabled], 1, top.ToColor());
        }
    }

    public void RecolorClothes(GarmentManager.Gender gender, int[] baseColors)
    {
        // Each baseColors entry is a position in the BaseColor enum's value list, not an enum
        // value; at least three entries are needed.
        var top = GarmentManager.ChooseGarmentColor(gender, GarmentManager.Garment.Top, (GarmentManager.BaseColor)Enum.GetValues(typeof(GarmentManager.BaseColor)).GetValue(baseColors[0]));
        var pants = GarmentManager.ChooseGarmentColor(gender, GarmentManager.Garment.Pants, (GarmentManager.BaseColor)Enum.GetValues(typeof(GarmentManager.BaseColor)).GetValue(baseColors[1]));
        var socks = GarmentManager.ChooseGarmentColor(gender, GarmentManager.Garment.Shoes, (GarmentManager.BaseColor)Enum.GetValues(typeof(GarmentManager.BaseColor)).GetValue(baseColors[2]));


        Customize(up[upEnabled], outfits[upEnabled], 0, top.ToColor());
        Customize(mid[midEnabled], outfits[midEnabled], 0, pants.ToColor());
        Customize(down[downEnabled], outfits[downEnabled], 0, socks.ToColor());

        if (hair.Length > 0)
        {
            Customize(hair[hairEnabled], outfits[upEnabled], 1, top.ToColor());
        }
    }
}
