/*
 * Picks random colors for a top, pants and shoes so that, over many calls, each garment's base
 * colors and its saturation/brightness mix move toward fixed percentage tables. For each garment a
 * base color is chosen from an allowed list by the candidate whose extra count brings the running
 * counts closest to the table, then an HSB color is drawn inside that color's ranges, in a
 * saturation/brightness quarter chosen the same way, with extra limits for green, blue and purple.
 * The top is chosen first, the pants from colors that go with the top, and the shoes from colors
 * that go with both. The running counts are static and nothing here resets them, so every result
 * depends on all earlier calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GarmentManager : MonoBehaviour
{
    /// <summary>
    /// Per-garment hue, indexed by Garment: a blue hue below it is pushed up toward blue's maximum
    /// hue.
    /// </summary>
    private static readonly float[] lightBlueThreasold = new float[3] {0.57f, 0.60f, 0.60f}; 
    /// <summary>
    /// Per-garment upper limit on saturation plus brightness for green, indexed by Garment; 69
    /// holds the same for blue.
    /// </summary>
    private static readonly float[] maxSBGreen = new float[3] {1.3f, 0.8f, 0.6f};
    private static readonly float[] maxSBBlue = new float[3] {1.5f, 0.9f, 0.8f};    
    
    // rich and very warm colors
	private static readonly float[] baseColorHMins = new float[10] { 
        0.97f,
        0.03f,
        0.11f,
        0.17f,        
        0.51f, 
        0.66f,     
        0.02f,

        0f,
        0f, 
        0f,      
    };
	
    /// <summary>
    /// The six range tables are indexed by BaseColor, so their order must match the enum. A hue
    /// maximum above 1 wraps: Red's 0.97 to 1.03 covers both ends of the hue circle. Black, Grey
    /// and White have a saturation range of 0 to 0, so their saturation is always 0.
    /// </summary>
    private static readonly float[] baseColorHMaxs = new float[10] { 
        1.03f, 
        0.11f,
        0.17f,
        0.51f,        
        0.66f, 
        0.97f,     
        0.11f,

        0.11f,
        0f, 
        0f,      

    };

    /// <summary>
    /// Lowest saturation per base color; with the maximum below it also sets the quarter split used
    /// for the saturation/brightness bins.
    /// </summary>
    private static readonly float[] baseColorSMins = new float[10] { 
        0.72f, 
        0.7f,
        0.3f,
        0.3f,        
        0.52f, 
        0.4f,
        0.3f,

        
        0f,
        0f, 
        0f,      
    };
    
    private static readonly float[] baseColorSMaxs = new float[10] { 
        1f,      
        1f,     
        1f,
        0.85f,        
        0.9f, 
        0.95f,     
        0.5f,


        
        0f,
        0f, 
        0f,      
    }; 
        
    /// <summary>
    /// Lowest brightness per base color; Grey's 0.2 to 0.65 sits between Black's and White's
    /// ranges.
    /// </summary>
    private static readonly float[] baseColorBMins = new float[10] { 
        0.3f, 
        0.65f,
        0.75f,
        0.25f,        
        0.35f, 
        0.3f,     
        0.25f,

        0.01f,
        0.2f, 
        0.99f,      
    };
    
    private static readonly float[] baseColorBMaxs = new float[10] { 
        0.8f,      
        0.95f,     
        1f,
        0.8f,        
        0.9f, 
        0.9f,     
        0.5f,

        0.2f,
        0.65f,
        1f,
    };
    


    /// <summary>
    /// Target share, in percent, of each base color for one gender and garment, in BaseColor order.
    /// Each of the six tables sums to 100 and has no zero entry, so dividing by an entry in the
    /// score never divides by zero.
    /// </summary>
    private static readonly float[] femaleTopColorExpectedFrequencies = new float[10] { 
        7.43f,      // Red
        1.13f,      // Orange
        4.98f,      // Yellow
        5.72f,      // Green
        14.23f,     // Blue
        12.68f,     // Purple
        10.30f,     // Brown
        26.27f,     // Black
        8.08f,      // Grey
        9.18f};     // White
    
    private static readonly float[] femalePantsColorExpectedFrequencies = new float[10] { 
        2.18f,      // Red
        0.25f,      // Orange
        0.73f,      // Yellow
        1.66f,      // Green
        32.80f,     // Blue    
        2.68f,      // Purple
        9.10f,      // Brown
        36.80f,     // Black
        11.52f,     // Grey
        2.28f};     // White
    
    private static readonly float[] femaleShoesColorExpectedFrequencies = new float[10] { 
        8.39f,      // Red
        0.66f,      // Orange
        2.30f,      // Yellow
        1.86f,      // Green
        7.31f,      // Blue
        3.08f,      // Purple
        22.87f,     // Brown
        44.28f,     // Black
        7.22f,      // Grey
        2.03f};     // White

    private static readonly float[] maleTopColorExpectedFrequencies = new float[10] { 
        13.06f,     // Red
        2.48f,      // Orange
        2.12f,      // Yellow
        6.78f,      // Green
        25.40f,     // Blue
        5.76f,      // Purple
        6.25f,      // Brown
        14.06f,     // Black
        14.34f,     // Grey
        9.75f};     // White
    
        
    private static readonly float[] malePantsColorExpectedFrequencies = new float[10] { 
        4.47f,      // Red
        0.21f,      // Orange
        1.71f,      // Yellow
        8.65f,      // Green
        35.98f,     // Blue    
        4.31f,      // Purple
        14.32f,     // Brown
        17.50f,     // Black
        11.46f,     // Grey
        1.39f};     // White
    
    private static readonly float[] maleShoesColorExpectedFrequencies = new float[10] { 
        4.01f,      // Red
        0.08f,      // Orange
        0.19f,      // Yellow
        1.56f,      // Green
        6.08f,      // Blue
        0.65f,      // Purple
        40.40f,     // Brown
        40.86f,     // Black
        4.57f,      // Grey
        1.60f};     // White

    private static readonly float[][] femaleColorExpectedFrequencies = new float[3][] {
        femaleTopColorExpectedFrequencies,
        femalePantsColorExpectedFrequencies,
        femaleShoesColorExpectedFrequencies
    };
    private static readonly float[][] maleColorExpectedFrequencies = new float[3][] {
        maleTopColorExpectedFrequencies,
        malePantsColorExpectedFrequencies,
        maleShoesColorExpectedFrequencies
    };
    /// <summary>
    /// Indexed as [(int)Gender][(int)Garment], so the enum orders must match the order of these
    /// arrays.
    /// </summary>
    private static readonly float[][][] colorExpectedFrequencies = new float[2][][] {
        femaleColorExpectedFrequencies,
        maleColorExpectedFrequencies
    };

    /// <summary>
    /// Target percent of the four saturation/brightness bins, each table summing to 100. Bin 0 is
    /// high saturation and high brightness, 1 high saturation and low brightness, 2 low saturation
    /// and high brightness, 3 low saturation and low brightness, as the switch in
    /// ChooseGarmentColor maps them.
    /// </summary>
    private static readonly float[] topSaturationAndBrightnessExpectedFrequencies = new float[4] { 9.5f, 16.5f, 28f, 46f };
    private static readonly float[] pantsSaturationAndBrightnessExpectedFrequencies = new float[4] { 5f, 24f, 27f, 44f };
    private static readonly float[] shoesSaturationAndBrightnessExpectedFrequencies = new float[4] { 14f, 15.6f, 21.9f, 48.5f };

    /// <summary>
    /// Indexed by Garment only, so both genders share the same bin targets and counts.
    /// </summary>
    private static readonly float[][] saturationAndBrightnessExpectedFrequencies = new float[3][] {
        topSaturationAndBrightnessExpectedFrequencies,
        pantsSaturationAndBrightnessExpectedFrequencies,
        shoesSaturationAndBrightnessExpectedFrequencies
    };
    
    /// <summary>
    /// Running counts of chosen base colors, starting at zero and sized from the matching target
    /// tables; ChooseBaseColor increments them.
    /// </summary>
    private static int[] femaleTopColorObservedCount = new int[femaleTopColorExpectedFrequencies.Length];
    private static int[] femalePantsColorObservedCount = new int[femalePantsColorExpectedFrequencies.Length];
    private static int[] femaleShoesColorObservedCount = new int[femaleShoesColorExpectedFrequencies.Length];

    private static int[] maleTopColorObservedCount = new int[maleTopColorExpectedFrequencies.Length];
    private static int[] malePantsColorObservedCount = new int[malePantsColorExpectedFrequencies.Length];
    private static int[] maleShoesColorObservedCount = new int[maleShoesColorExpectedFrequencies.Length];

    private static int[][] femaleColorObservedFrequencies = new int[][] { femaleTopColorObservedCount, femalePantsColorObservedCount, femaleShoesColorObservedCount };
    private static int[][] maleColorObservedFrequencies = new int[][] { maleTopColorObservedCount, malePantsColorObservedCount, maleShoesColorObservedCount };
    /// <summary>
    /// Same [gender][garment] layout as colorExpectedFrequencies, so one index pair reaches both
    /// target and count.
    /// </summary>
    private static int[][][] colorObservedFrequencies = new int[][][] { femaleColorObservedFrequencies, maleColorObservedFrequencies };

    private static int[] topSaturationAndBrightnessObservedFrequencies = new int[topSaturationAndBrightnessExpectedFrequencies.Length];
    private static int[] pantsSaturationAndBrightnessObservedFrequencies = new int[pantsSaturationAndBrightnessExpectedFrequencies.Length];
    private static int[] shoesSaturationAndBrightnessObservedFrequencies = new int[shoesSaturationAndBrightnessExpectedFrequencies.Length];
    /// <summary>
    /// Running bin counts per garment, updated by ChooseGarmentColor for every color but Black and
    /// White.
    /// </summary>
    private static int[][] saturationAndBrightnessObservedFrequencies = new int[][] { 
        topSaturationAndBrightnessObservedFrequencies,
        pantsSaturationAndBrightnessObservedFrequencies,
        shoesSaturationAndBrightnessObservedFrequencies 
    };    

    /// <summary>
    /// Used as an index into the tables above, so members must not be reordered.
    /// </summary>
    public enum Garment
    {
        Top,
        Pants,
        Shoes
    }

    public enum Gender
    {
        Female,
        Male
    }

    /// <summary>
    /// Ten members whose integer values 0 to 9 index every per-color table; adding or moving a
    /// member breaks all of them.
    /// </summary>
    public enum BaseColor
    {
        Red, 
        Orange,
        Yellow,
        Green,        
        Blue, 
        Purple,     
        Brown,
        Black,        
        Grey, 
        White     
    }

    /// <summary>
    /// Returns three colors in the order top, pants, shoes. Each call changes the static counts, so
    /// two calls with the same gender usually give different results.
    /// </summary>
    public static Color[] CalculateClothesColors(Gender gender)
    {
        // The top may be any base color.
        List<BaseColor> allowedColors = new List<BaseColor>((BaseColor[])Enum.GetValues(typeof(BaseColor)));
        BaseColor topBaseColor = ChooseBaseColor(gender, Garment.Top, allowedColors);
        HSBColor topGarmentColor = ChooseGarmentColor(gender, Garment.Top, topBaseColor);

        // The pants list depends on the top's base color and is never empty.
        List<BaseColor> pantsAllowedColors = FindPantsCompatibleColors(topBaseColor);
        BaseColor pantsBaseColor = ChooseBaseColor(gender, Garment.Pants, pantsAllowedColors);
        HSBColor pantsGarmentColor = ChooseGarmentColor(gender, Garment.Pants, pantsBaseColor);


        // The shoes list always holds the top color, the pants color and Black.
        List<BaseColor> shoesAllowedColors = FindShoesCompatibleColors(topBaseColor, pantsBaseColor);
        BaseColor shoesBaseColor = ChooseBaseColor(gender, Garment.Shoes, shoesAllowedColors);
        HSBColor shoesGarmentColor = ChooseGarmentColor(gender, Garment.Shoes, shoesBaseColor);
        return new Color[] {topGarmentColor.ToColor(), pantsGarmentColor.ToColor(), shoesGarmentColor.ToColor()};
    }




    /// <summary>
    /// Chooses, among allowedColors, the color whose extra count best fits the target table, then
    /// counts it. For each candidate it adds one to that color's count and scores the result as the
    /// sum over all colors of (count/total - target)^2 / target. Example for the first female top:
    /// all counts are 0 and total is 1, so the score reduces to (1 - p)/p for the candidate's share
    /// p, which is lowest for Black (0.7373/0.2627, about 2.81). On the next call Black has 1 and
    /// total is 2; Blue then scores about 1.71, below Black's 2.81, so Blue wins.
    /// </summary>
    private static BaseColor ChooseBaseColor(Gender gender, Garment garment, List<BaseColor> allowedColors)
    {
        float[] expectedFrequencies = colorExpectedFrequencies[(int)gender][(int)garment];
        int[] observedFrequencies = colorObservedFrequencies[(int)gender][(int)garment];

        float minimumSquare = float.MaxValue;
        int bestCandidate = -1;
        float sum;


        // Starts at 1 so that total already includes the trial count added for the candidate.
        int total = 1;
        for (int ii = 0; ii < observedFrequencies.Length; ii++)
        {
            total +=  observedFrequencies[ii];
        }

        for (int candidate = 0; candidate < expectedFrequencies.Length; candidate++)
        {
            // Converts the index to its BaseColor to test membership; colors not in the list are
            // never scored.
            if (allowedColors.Contains((BaseColor)Enum.ToObject(typeof(BaseColor), candidate)))
            {
                sum = 0;
                for (int ii = 0; ii < expectedFrequencies.Length; ii++)
                {
                    float trialObservedCount = observedFrequencies[ii];
                    if (candidate == ii)
                    {
                        trialObservedCount++;
                    }
                    // trialObservedCount is a float, so the division is not an integer division;
                    // targets are percent and are divided by 100 to match the counts' share.
                    sum += Mathf.Pow(trialObservedCount / (total) - expectedFrequencies[ii] / 100, 2) / (expectedFrequencies[ii] / 100);
                }
                // Strict less-than keeps the earlier candidate on a tie, so ties go to the lower
                // BaseColor value.
                if (sum < minimumSquare)
                {
                    minimumSquare = sum;
                    bestCandidate = candidate;
                }
            }
        }
        // The pick is counted here; allowedColors needs at least one color, or bestCandidate stays
        // -1 and this index throws.
        observedFrequencies[bestCandidate] = observedFrequencies[bestCandidate] + 1;


        //just debug messages
        if (total == 100 || total == 200)
        {
            string summary = "Observed " + gender + " " + garment.ToString();
            for (int ii = 0; ii < observedFrequencies.Length; ii++)
            {
                summary += " " + observedFrequencies[ii];
            }
        }

        // Enum values are 0 to 9 in declared order, so the value at position bestCandidate is the
        // chosen color.
        return (BaseColor)Enum.GetValues(typeof(BaseColor)).GetValue(bestCandidate);
    }

    /// <summary>
    /// Draws an HSB color for the base color. Hue comes from the color's range. Black and White
    /// take saturation and brightness straight from their ranges; every other color first chooses a
    /// saturation/brightness bin by the same fitting rule as ChooseBaseColor and then draws inside
    /// that bin. Green, blue and purple results are then adjusted.
    /// </summary>
    public static HSBColor ChooseGarmentColor(Gender gender, Garment garment, BaseColor baseColor)
    {
        HSBColor hsbColor = new HSBColor();

        float minH = baseColorHMins[(int)baseColor];
        float maxH = baseColorHMaxs[(int)baseColor];

        // Random.Range on floats includes both ends. For Red a draw of 1.01 becomes 0.01 after the
        // wrap below, while 0.98 stays as is.
        float h = UnityEngine.Random.Range(minH, maxH);
        if (h >= 1)
        {
            h--;
        }
        hsbColor.h = h;

        // These two skip the bin selection, so they never change the bin counts.
        if (baseColor == BaseColor.Black || baseColor == BaseColor.White)
        {
            hsbColor.s = UnityEngine.Random.Range(baseColorSMins[(int)baseColor], baseColorSMaxs[(int)baseColor]);
            hsbColor.b = UnityEngine.Random.Range(baseColorBMins[(int)baseColor], baseColorBMaxs[(int)baseColor]);
        }
        else
        {
            float minimumSquare = float.MaxValue;
            int bestCandidate = -1;
            float sum;


            // Total starts at 1 for the same reason as in ChooseBaseColor: it includes the trial
            // count.
            int total = 1;
            for (int index = 0; index < saturationAndBrightnessObservedFrequencies[(int)garment].Length; index++)
            {
                total += saturationAndBrightnessObservedFrequencies[(int)garment][index];
            }

            int candidate;
            int ii;

            // Every bin is allowed here. The first pick for a garment goes to the bin with the
            // largest target, bin 3 for all three garments.
            for (candidate = 0; candidate < saturationAndBrightnessExpectedFrequencies[(int)garment].Length; candidate++)
            {
                sum = 0;
                for (ii = 0; ii < saturationAndBrightnessExpectedFrequencies[(int)garment].Length; ii++)
                {
                    float trialObservedCount = saturationAndBrightnessObservedFrequencies[(int)garment][ii];
                    if (candidate == ii)
                    {
                        trialObservedCount++;
                    }
                    sum += Mathf.Pow(trialObservedCount / (total) - saturationAndBrightnessExpectedFrequencies[(int)garment][ii] / 100, 2) / (saturationAndBrightnessExpectedFrequencies[(int)garment][ii] / 100);
                }
                if (sum < minimumSquare)
                {
                    minimumSquare = sum;
                    bestCandidate = candidate;
                }
            }
            // The chosen bin is counted before the color is drawn, and stays counted even when a
            // later step replaces saturation and brightness.
            saturationAndBrightnessObservedFrequencies[(int)garment][bestCandidate] = saturationAndBrightnessObservedFrequencies[(int)garment][bestCandidate] + 1;

            // The split sits a quarter of the way up each range. For Red, saturation 0.72 to 1
            // gives minS 0.79 and brightness 0.3 to 0.8 gives minB 0.425, so bin 3 draws S in 0.72
            // to 0.79 and B in 0.3 to 0.425.
            float minS = baseColorSMins[(int)baseColor] + (baseColorSMaxs[(int)baseColor] - baseColorSMins[(int)baseColor])/4;
            float minB = baseColorBMins[(int)baseColor] + (baseColorBMaxs[(int)baseColor] - baseColorBMins[(int)baseColor])/4;
            
            // The quarter below the split is "low" and the three quarters above it are "high".
            switch (bestCandidate)
            {
                case 0:
                    hsbColor.s = UnityEngine.Random.Range(minS, baseColorSMaxs[(int)baseColor]);
                    hsbColor.b = UnityEngine.Random.Range(minB, baseColorBMaxs[(int)baseColor]);
                    break;                    
                case 1:
                    hsbColor.s = UnityEngine.Random.Range(minS, baseColorSMaxs[(int)baseColor]);
                    hsbColor.b = UnityEngine.Random.Range(baseColorBMins[(int)baseColor], minB);
                    break;

                
                case 2:                        
                    hsbColor.s = UnityEngine.Random.Range(baseColorSMins[(int)baseColor], minS );
                    hsbColor.b = UnityEngine.Random.Range(minB, baseColorBMaxs[(int)baseColor]);
                    break;
                    
                case 3:
                    hsbColor.s = UnityEngine.Random.Range(baseColorSMins[(int)baseColor], minS);
                    hsbColor.b = UnityEngine.Random.Range(baseColorBMins[(int)baseColor], minB);        
                    break;
            }
        }


        // Example for a green top, limit 1.3: with s 0.8 and b 0.75 the excess is 0.25. A random
        // value of 0.4 gives 0.1, which is above the lower bound 0.25 - (0.75 - 0.25) and below
        // 0.8 - 0.3, so S becomes 0.7 and B 0.6, summing to 1.3.
        if (baseColor == BaseColor.Green && (hsbColor.s + hsbColor.b) > maxSBGreen[(int)garment])
        {
            
            float difference = (hsbColor.s + hsbColor.b) - maxSBGreen[(int)garment];
            // S can give up at most what it has above the range minimum, so the result stays
            // inside the green saturation range. S also gives at least enough to keep B at or
            // above its own range minimum.
            float toS = Mathf.Min(Mathf.Max(difference * UnityEngine.Random.value, difference - (hsbColor.b - baseColorBMins[(int)baseColor])), hsbColor.s - baseColorSMins[(int)baseColor]);
             
            hsbColor.s = hsbColor.s - toS;
            hsbColor.b = hsbColor.b - (difference - toS);
        }

        if (baseColor == BaseColor.Blue ) 
        {
            // A hue under the garment's limit is moved up by a random part of its distance to
            // blue's maximum 0.66. For a top, limit 0.57, a hue of 0.53 becomes anything from 0.53
            // to 0.66.
            if (hsbColor.h < lightBlueThreasold[(int)garment])
            {
                hsbColor.h = hsbColor.h + UnityEngine.Random.Range(0f, (baseColorHMaxs[(int)baseColor] - hsbColor.h) );
            }

            // Same cap as for green, with the blue per-garment limit. Where S cannot give enough, B
            // still ends below its range minimum, but above zero.
            if (hsbColor.s + hsbColor.b > maxSBBlue[(int)garment] )
            {
                // Example for blue shoes, limit 0.8, with s 0.9 and b 0.9: the excess is 1.0 and S
                // can give at most 0.9 - 0.52 = 0.38, so S becomes 0.52 and B 0.28, under blue's
                // 0.35 minimum.
                float difference = (hsbColor.s + hsbColor.b) - maxSBBlue[(int)garment];
                float toS =   Mathf.Min(Mathf.Max(difference * UnityEngine.Random.value, difference - (hsbColor.b - baseColorBMins[(int)baseColor])), hsbColor.s - baseColorSMins[(int)baseColor]);

                hsbColor.s = hsbColor.s - toS;
                hsbColor.b = hsbColor.b - (difference - toS);
            }
         }


        // Overrides any earlier saturation and brightness, so for these cases the chosen bin does
        // not shape the result; only a female top keeps the bin-based values.
        if (baseColor == BaseColor.Purple)
        {
            // darker purple
            if (gender == Gender.Male || garment != Garment.Top) 
            {
                // The lowest quarter of each range: saturation 0.4 to 0.5375 and brightness 0.3 to
                // 0.45.
                hsbColor.s = UnityEngine.Random.Range(baseColorSMins[(int)baseColor], baseColorSMins[(int)baseColor] + (baseColorSMaxs[(int)baseColor]-baseColorSMins[(int)baseColor]) / 4);
                hsbColor.b = UnityEngine.Random.Range(baseColorBMins[(int)baseColor], baseColorBMins[(int)baseColor] + (baseColorBMaxs[(int)baseColor]-baseColorBMins[(int)baseColor]) / 4);
            }
        }


        return hsbColor; ;
        
    }

    /// <summary>
    /// Maps the top's base color to the base colors the pants may take. Every BaseColor has a case
    /// and each list is non-empty, so ChooseBaseColor always has a candidate; a value outside the
    /// enum would return an empty list.
    /// </summary>
    private static List<BaseColor> FindPantsCompatibleColors(BaseColor topBaseColor)
    {
        List<BaseColor> colors = new List<BaseColor>();

        // Some tops allow the same color for the pants (Orange, Brown) and others do not (Red,
        // Black, Grey, White).
        switch (topBaseColor)
        {
            case BaseColor.Red:
            colors.Add(BaseColor.Yellow);
            colors.Add(BaseColor.Green);
            colors.Add(BaseColor.Blue);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.Black);
            colors.Add(BaseColor.Grey);
            colors.Add(BaseColor.White);
            break;

            case BaseColor.Orange:
            colors.Add(BaseColor.Orange);
            colors.Add(BaseColor.Yellow);
            colors.Add(BaseColor.Green);
            colors.Add(BaseColor.Blue);
            colors.Add(BaseColor.Purple);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.Black);
            colors.Add(BaseColor.Grey);
            colors.Add(BaseColor.White);

            break;

            case BaseColor.Yellow:
            colors.Add(BaseColor.Red);
            colors.Add(BaseColor.Orange);
            colors.Add(BaseColor.Green);
            colors.Add(BaseColor.Blue);
            colors.Add(BaseColor.Purple);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.Black);
            colors.Add(BaseColor.Grey);
            colors.Add(BaseColor.White);

            break;

            case BaseColor.Green:
            colors.Add(BaseColor.Red);
            colors.Add(BaseColor.Orange);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.Black);
            colors.Add(BaseColor.Grey);
            colors.Add(BaseColor.White);

            break;

            case BaseColor.Blue:
            colors.Add(BaseColor.Orange);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.Black);
            colors.Add(BaseColor.Grey);
            colors.Add(BaseColor.White);
            break;

            case BaseColor.Purple:
            colors.Add(BaseColor.Orange);
            colors.Add(BaseColor.Yellow);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.Black);
            colors.Add(BaseColor.Grey);
            colors.Add(BaseColor.White);

            break;

            case BaseColor.Brown:
            colors.Add(BaseColor.Orange);
            colors.Add(BaseColor.Yellow);
            colors.Add(BaseColor.Blue);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.Grey);
            colors.Add(BaseColor.White);
            break;

            case BaseColor.Black:
            colors.Add(BaseColor.Red);
            colors.Add(BaseColor.Orange);
            colors.Add(BaseColor.Yellow);
            colors.Add(BaseColor.Green);
            colors.Add(BaseColor.Blue);
            colors.Add(BaseColor.Purple);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.White);
            break;

            case BaseColor.Grey:
            colors.Add(BaseColor.Red);
            colors.Add(BaseColor.Orange);
            colors.Add(BaseColor.Yellow);
            colors.Add(BaseColor.Green);
            colors.Add(BaseColor.Blue);
            colors.Add(BaseColor.Purple);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.White);
            break;

            case BaseColor.White:
            colors.Add(BaseColor.Red);
            colors.Add(BaseColor.Orange);
            colors.Add(BaseColor.Yellow);
            colors.Add(BaseColor.Green);
            colors.Add(BaseColor.Blue);
            colors.Add(BaseColor.Purple);
            colors.Add(BaseColor.Brown);
            colors.Add(BaseColor.Black);
            break;
        } 

        return colors;
    }   
     
    /// <summary>
    /// Builds the shoe candidates from the top and pants colors plus Black, adding Brown and Red in
    /// some cases.
    /// </summary>
    private static List<BaseColor> FindShoesCompatibleColors(BaseColor topBaseColor, BaseColor pantsBaseColor)
    {
        List<BaseColor> colors = new List<BaseColor>();

        // The list may hold duplicates, such as Black twice when the top is Black; ChooseBaseColor
        // only tests membership, so duplicates change nothing.
        colors.Add(topBaseColor);
        colors.Add(pantsBaseColor);
        colors.Add(BaseColor.Black);

        // Brown is allowed when either garment is Orange, Red, Yellow or Purple.
        if (topBaseColor == BaseColor.Orange ||
        topBaseColor == BaseColor.Red ||
        topBaseColor == BaseColor.Yellow ||
        topBaseColor == BaseColor.Purple ||

        pantsBaseColor == BaseColor.Orange ||
        pantsBaseColor == BaseColor.Red ||
        pantsBaseColor == BaseColor.Yellow ||
        pantsBaseColor == BaseColor.Purple)
        {
            colors.Add(BaseColor.Brown);
        }

        // Red is allowed when either garment is Orange or Purple; a Red top or pants already puts
        // Red in the list above.
        if (topBaseColor == BaseColor.Orange ||
        topBaseColor == BaseColor.Purple ||

        pantsBaseColor == BaseColor.Orange ||
        pantsBaseColor == BaseColor.Purple)
        {
            colors.Add(BaseColor.Red);
        }

        return colors;
    }

    private static HSBColor ChooseGarmentColor(Gender gender, Garment garment, BaseColor baseColor, HSBColor topColor)
    {
        HSBColor hsbColor = new HSBColor();

        float minH = baseColorHMins[(int)baseColor];
        float maxH = baseColorHMaxs[(int)baseColor];
        float h = UnityEngine.Random.Range(minH, maxH);
        if (h >= 1)
        {
            h--;
        }
        hsbColor.h = h;

        if (garment != Garment.Top)
        {
            hsbColor.s = UnityEngine.Random.Range(baseColorSMins[(int)baseColor], baseColorSMaxs[(int)baseColor]);
            hsbColor.b = UnityEngine.Random.Range(baseColorBMins[(int)baseColor], baseColorBMaxs[(int)baseColor]);
        }

        if (garment == Garment.Pants || garment == Garment.Shoes)
        {
            if (baseColor == BaseColor.Red || baseColor == BaseColor.Orange || baseColor == BaseColor.Yellow)
            {
                hsbColor.s = UnityEngine.Random.Range(baseColorSMins[(int)baseColor], 2 * baseColorSMaxs[(int)baseColor] / 3);
                hsbColor.b = UnityEngine.Random.Range(baseColorBMins[(int)baseColor], 2 * baseColorBMaxs[(int)baseColor] / 3);
            }
        }

        if (baseColor == BaseColor.Green && (hsbColor.s + hsbColor.b) > maxSBGreen[(int)garment])
        {
            float difference = (hsbColor.s + hsbColor.b) - maxSBGreen[(int)garment];
            float toS = UnityEngine.Random.value;
            hsbColor.s = hsbColor.s - difference * toS;
            hsbColor.b = hsbColor.b - difference * (1 - toS);
        }

        if (baseColor == BaseColor.Blue && (hsbColor.s + hsbColor.b) > maxSBBlue[(int)garment])
        {
            if (hsbColor.h < lightBlueThreasold[(int)garment])
            {
                hsbColor.h = hsbColor.h + UnityEngine.Random.Range( (baseColorHMaxs[(int)baseColor] - hsbColor.h)/2, (baseColorHMaxs[(int)baseColor] - hsbColor.h)  );
            }
            hsbColor.s = hsbColor.s - (hsbColor.s + hsbColor.b - maxSBBlue[(int)garment] ) / 3;
            hsbColor.b = hsbColor.b - 2 * (hsbColor.s + hsbColor.b - maxSBBlue[(int)garment]) / 3;
        }

        if (baseColor == BaseColor.Purple)
        {
            if (gender == Gender.Male)
            {
                // male darker tones
                if (garment == Garment.Top)
                {
                    hsbColor.s = UnityEngine.Random.Range(baseColorSMins[(int)baseColor], baseColorSMaxs[(int)baseColor] / 2);
                    hsbColor.b = UnityEngine.Random.Range(baseColorBMins[(int)baseColor], baseColorBMaxs[(int)baseColor] / 2);
                }
                else
                {
                    hsbColor.s = UnityEngine.Random.Range(baseColorSMins[(int)baseColor], baseColorSMaxs[(int)baseColor] / 3);
                    hsbColor.b = UnityEngine.Random.Range(baseColorBMins[(int)baseColor], baseColorBMaxs[(int)baseColor] / 3);
                }
            }
            else
            {
                hsbColor.s = UnityEngine.Random.Range(baseColorSMins[(int)baseColor], 2 * baseColorSMaxs[(int)baseColor] / 3);
                hsbColor.b = UnityEngine.Random.Range(baseColorBMins[(int)baseColor], baseColorBMaxs[(int)baseColor] / 2);
            }
        }

        return hsbColor;
    }

    



}
