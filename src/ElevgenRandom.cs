/*
 * Builds one randomized crash-evacuation scenario in Awake and stores it in currentElevgenScenario
 * for other code to read through the static instance. It picks a place, then runs three passes
 * over a shared six-entry damage array: which body parts break, then which broken parts burn, then
 * which intact parts burn. It counts usable exits from that damage. It then chooses one fire or
 * smoke source and moves the user's seat position (zValue) away from it. Finally it sets seat,
 * occupancy, luggage and crew figures, some of which depend on the exit count. Two static fields
 * carry state from one Awake to the next, so consecutive scenarios differ in place and seat side.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using System;
using System.Xml.Serialization;
using System.Linq;
using Schemas;

/// <summary>
/// Unity component whose whole job runs once, in Awake, when the object is loaded.
/// </summary>
public class ElevgenRandom : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently awakened component, so if several exist only the last one's
    /// scenario is reachable here.
    /// </summary>
    public static ElevgenRandom instance;

    public ElevgenScenarioType currentElevgenScenario;
    /// <summary>
    /// Static, so it survives across instances: it starts false and is flipped at the end of every
    /// Awake, which puts successive users on alternating halves of the cabin width.
    /// </summary>
    static bool shouldPutOnLeftSide = false;

    /// <summary>
    /// Static index of the place chosen by the previous Awake; it starts at 0, so a first draw of 0
    /// is bumped to 1.
    /// </summary>
    static int lastPlace;

    /// <summary>
    /// Fills currentElevgenScenario from scratch; each call draws fresh values through Utils and
    /// updates the two static fields.
    /// </summary>
    void Awake(){
        instance = this;
   
        currentElevgenScenario = new ElevgenScenarioType();
        currentElevgenScenario.ElevgenInitialData = new ElevgenInitialDataType();
        currentElevgenScenario.ElevgenInitialData.ElevgenAircraftModel = AircraftModelType.AirbusA320;

        // Placeholders only: every case of the switch below overwrites both thresholds.
        float firePercentage = 0.25f;
        float smokePercentage = 0.25f;        
        // The index selects one of the four places handled by the switch; the string argument is
        // only a label passed to Utils.
        int i = Utils.MyRandomInt(0, 3 , "Scelta del luogo");
        // Guarantees a different place from the previous scenario: a repeat of 2 becomes 3, and a
        // repeat of 3 wraps to 0.
        if (i == lastPlace)
            i = (lastPlace + 1) % 4;

        lastPlace = i;

        // Each place sets firePercentage, the chance that a body part breaks, and smokePercentage,
        // the chance that a part burns. Both start at these values and shrink as the draws below
        // succeed.
        switch (i)
        {
            case 0:  //overrun
                currentElevgenScenario.ElevgenInitialData.ElevgenPlace = PlaceType.AirportOverrunArea;
                firePercentage = 0.30f;
                smokePercentage = 0.30f;
                break;
            case 1: //pista
                currentElevgenScenario.ElevgenInitialData.ElevgenPlace = PlaceType.AirportRunway;
                firePercentage = 0.20f;
                smokePercentage = 0.40f;
                break;
            case 2:  //water
                currentElevgenScenario.ElevgenInitialData.ElevgenPlace = PlaceType.River;
                firePercentage = 0.20f;
                smokePercentage = 0.10f;
                break;
            case 3: //prato
                currentElevgenScenario.ElevgenInitialData.ElevgenPlace = PlaceType.WildField;
                firePercentage = 0.40f;
                smokePercentage = 0.40f;
                break;
        }

        // Limits for zValue, the user's seat position along the cabin length in percent; maxZValue
        // is lowered to 60 whenever the head is broken or burning.
        float maxZValue = 92;
        float minZValue = 10;

        // Index order matters throughout Awake: 0 head, 1 left wing, 2 right wing, 3 tail, 4 left
        // engine, 5 right engine.
        ElevgenAircraftDamageType[] damageSet = new ElevgenAircraftDamageType[6];
        damageSet[0] = new ElevgenAircraftDamageType() { ElevgenAircraftComponent = ElevgenAircraftComponentType.Head};
        damageSet[1] = new ElevgenAircraftDamageType() { ElevgenAircraftComponent = ElevgenAircraftComponentType.LeftWing};
        damageSet[2] = new ElevgenAircraftDamageType() { ElevgenAircraftComponent = ElevgenAircraftComponentType.RightWing};
        damageSet[3] = new ElevgenAircraftDamageType() { ElevgenAircraftComponent = ElevgenAircraftComponentType.Tail};
        damageSet[4] = new ElevgenAircraftDamageType() { ElevgenAircraftComponent = ElevgenAircraftComponentType.LeftEngine };
        damageSet[5] = new ElevgenAircraftDamageType() { ElevgenAircraftComponent = ElevgenAircraftComponentType.RightEngine};

        // Only indices 0–3 take part in the break draw, so engines can never be broken.
        List<int> set = new List<int>();

        for (int j = 0; j < 4; j++)
            set.Add(j);

        List<int> brokenComponents = new List<int>();
        List<int> normalComponents = new List<int>();
        int next;
        // Draws the four parts in random order so no part is always tested first against the full
        // threshold.
        while (set.Count > 0)
        {
            next = set[Utils.MyRandomInt(0, set.Count - 1, String.Empty)];
            set.Remove(next);

            if (Utils.MyRandomFloat(0, 1, "Impostazione danni per componente " + next + " con soglia " + firePercentage) < firePercentage)
            {
                damageSet[next].ElevgenIsBroken = true;
                // Each break makes later breaks less likely; on the runway the first part is
                // tested at 0.20, and after one break the remaining parts are tested at about
                // 0.10.
                firePercentage -= 0.10f;
                brokenComponents.Add(next);
                if (next == 0)
                    maxZValue = 60f;
            }
            else
            {
                damageSet[next].ElevgenIsBroken = false;
                normalComponents.Add(next);
            }
        }

        // The engine entries were never drawn above, so this sets them explicitly to intact.
        damageSet[4].ElevgenIsBroken = false;
        damageSet[5].ElevgenIsBroken = false;

        // Fire pass over broken parts only; it uses smokePercentage doubled, so a broken part is
        // likelier to burn than an intact one.
        while (brokenComponents.Count > 0)
        {
            next = brokenComponents[Utils.MyRandomInt(0, brokenComponents.Count - 1, String.Empty)];
            brokenComponents.Remove(next);
            // Fire on a wing is recorded on the engine of the same side (1→4, 2→5), which is why
            // the wing fire flags are cleared later.
            if (next == 1 || next == 2)
                next = next + 3;

            // With the river value of 0.10 the first broken part burns below 0.20; after one fire
            // smokePercentage becomes 0.0, so the next threshold is about 0.0.
            if (Utils.MyRandomFloat(0, 1, "Impostazione fuoco su componente danneggiata " + next + " con soglia " + smokePercentage * 2) < smokePercentage * 2)
            {
                damageSet[next].ElevgenIsOnFire = true;
                smokePercentage -= 0.10f;
                if (next == 0)
                    maxZValue = 60f;
            }
            else
            {
                damageSet[next].ElevgenIsOnFire = false;
            }
        }

        // Fire pass over the intact parts, using the undoubled threshold left over after the
        // broken-part pass.
        while (normalComponents.Count > 0)
        {
            next = normalComponents[Utils.MyRandomInt(0, normalComponents.Count - 1, String.Empty)];
            normalComponents.Remove(next);
            if (next == 1 || next == 2)
                next = next + 3;

            // An intact head and an intact tail never both burn. The tail flag can only already be
            // set here if the tail is intact, because a broken tail gets its fire in the previous
            // pass, so whichever end is drawn first may burn and the other is skipped.
            if ((next == 0 && !damageSet[3].ElevgenIsBroken && damageSet[3].ElevgenIsOnFire)
                || (next == 3 && !damageSet[0].ElevgenIsBroken && damageSet[0].ElevgenIsOnFire))
            {
                damageSet[next].ElevgenIsOnFire = false;
            }
            else if (Utils.MyRandomFloat(0, 1, "Impostazione fuoco su componente non danneggiata " + next + " con soglia " + smokePercentage) < smokePercentage)
            {
                damageSet[next].ElevgenIsOnFire = true;
                smokePercentage -= 0.10f;
                if (next == 0)
                    maxZValue = 60f;
            }
            else
            {
                damageSet[next].ElevgenIsOnFire = false;
            }
        }

        // Wings never carry fire themselves; their fire lives on indices 4 and 5.
        damageSet[1].ElevgenIsOnFire = false;
        damageSet[2].ElevgenIsOnFire = false;

		currentElevgenScenario.ElevgenAircraftDamageSet = damageSet;

        // An exit counts as open when its part is unbroken and the matching fire flag is clear;
        // the loop checks head/head, left wing/left engine and right wing/right engine.
        int numberOfOpenExits = 0;
        int value;
        for (int k = 0; k < 3; k++)
        {
            // Maps k = 0, 1, 2 to the fire index 0, 4, 5.
            if (k > 0)
                value = k + 3;
            else
                value = k;

            if (!damageSet[k].ElevgenIsBroken && !damageSet[value].ElevgenIsOnFire)
                numberOfOpenExits++;
        }
        // The tail counts unless it is unbroken and burning, so a broken tail still adds an exit;
        // the total therefore ranges from 0 to 4.
        if (damageSet[3].ElevgenIsBroken || !damageSet[3].ElevgenIsOnFire)
            numberOfOpenExits++;

        // First draw of the seat position; some branches below redraw it, and the engine branches
        // also read this first value.
        float zValue = Utils.MyRandomFloat(minZValue, maxZValue, "Valore iniziale z utente");

        currentElevgenScenario.ElevgenDanger = new ElevgenDangerType();
        // Only the first matching branch applies, so a burning intact head takes priority over a
        // tail, engine, or random source. The post range is 0–100 in every source.
        if (damageSet[0].ElevgenIsOnFire && !damageSet[0].ElevgenIsBroken)
        {
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new ElevgenDangerDynamicsType[1];
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 80f, ElevgenRange2Pre = 100f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 90f };
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 70f, ElevgenRange2Pre = 100f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 60f };
            // Keeps the seat at most 60, clear of this head source's 80–100 pre range.
            zValue = Utils.MyRandomFloat(minZValue, 60, "Valore aggiornato z utente in 0-60");
        }
        else if (damageSet[3].ElevgenIsOnFire && !damageSet[3].ElevgenIsBroken)
        {
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new ElevgenDangerDynamicsType[1];
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 0f, ElevgenRange2Pre = 10f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 90f };
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 0f, ElevgenRange2Pre = 20f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 60f };
            // Tail source sits at 0–10, so the seat is pushed to at least 30.
            zValue = Utils.MyRandomFloat(30, maxZValue, "Valore aggiornato z utente in 30-" + maxZValue);
        }		       
        else if (damageSet[4].ElevgenIsOnFire && damageSet[5].ElevgenIsOnFire)
        {
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new ElevgenDangerDynamicsType[1];
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 55f, ElevgenRange2Pre = 60f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 120f };
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 45f, ElevgenRange2Pre = 70f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 75f };
            // Keeps the seat out of the 43–71 band around the engines. For example, a first draw
            // of 65 with maxZValue 92 is redrawn in 71–92, and a draw of 30 is redrawn in 10–43.
            // When the head is damaged, maxZValue is 60, so the seat always falls in 10–43.
            if (maxZValue > 71 && zValue > 50)
                zValue = Utils.MyRandomFloat(71, maxZValue, "Valore aggiornato z utente in 70-" + maxZValue);
            else zValue = Utils.MyRandomFloat(minZValue, 43, "Valore aggiornato z utente in 0-43");             
        }
        else if (!damageSet[0].ElevgenIsBroken && currentElevgenScenario.ElevgenInitialData.ElevgenPlace != PlaceType.River && Utils.MyRandomFloat(0,1, "Fuoco da testa 0.4") < 0.4f)
        {
            //fuoco da testa
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new ElevgenDangerDynamicsType[1];
            // Reached only when no real head, tail or double-engine fire exists; with an intact
            // head, away from the river, and a 40% draw, it adds a head fire anyway.
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 90f, ElevgenRange2Pre = 100f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 90f };
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 80f, ElevgenRange2Pre = 100f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 60f };
            zValue = Utils.MyRandomFloat(minZValue, Mathf.Min(71, maxZValue), "Valore aggiornato z utente in 0-" + Mathf.Min(71, maxZValue));
            // The added head fire costs one exit, which can drop the count below the 3 needed for
            // higher occupancy.
            numberOfOpenExits--;
        }
        else if (numberOfOpenExits >= 3 && currentElevgenScenario.ElevgenInitialData.ElevgenPlace != PlaceType.River && Utils.MyRandomFloat(0, 1, "Fuoco da coda 0.4") < 0.4f)
        {
            //fuoco da coda   
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new ElevgenDangerDynamicsType[1];
            // Added tail fire, tried only when at least three exits are open, off the river, at
            // 40%.
            currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 0f, ElevgenRange2Pre = 10f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 90f };
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 0f, ElevgenRange2Pre = 20f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 60f };
            zValue = Utils.MyRandomFloat(30, maxZValue, "Valore aggiornato z utente in 30-" + maxZValue);
            // Exit lost to the added tail fire.
            numberOfOpenExits--;
        }
        else if (damageSet[4].ElevgenIsOnFire || damageSet[5].ElevgenIsOnFire)
        {
            //fuoco ali       
            if (currentElevgenScenario.ElevgenInitialData.ElevgenPlace != PlaceType.River && Utils.MyRandomFloat(0, 1, "Fuoco da ali 0.4") < 0.4f)
            {
                // At least one engine is already burning; a 40% draw off the river turns it into a
                // full wing fire source. Otherwise only smoke is set below.
                currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new ElevgenDangerDynamicsType[1];
                currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 55f, ElevgenRange2Pre = 65f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 120f };
                currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 45f, ElevgenRange2Pre = 75f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 75f };
                if (maxZValue > 71 && zValue > 50)
                    zValue = Utils.MyRandomFloat(71, maxZValue, "Valore aggiornato z utente in 75-" + maxZValue);
                else zValue = Utils.MyRandomFloat(minZValue, 43, "Valore aggiornato z utente in 0-45");
                // Removes each wing exit that was still counted open, so this can lower the count
                // by up to two.
                if (!damageSet[1].ElevgenIsBroken && !damageSet[4].ElevgenIsOnFire)
                    numberOfOpenExits--;
                if (!damageSet[2].ElevgenIsBroken && !damageSet[5].ElevgenIsOnFire)
                    numberOfOpenExits--;
            }
            else
            {
                // Smoke-only fallback: off the river, a coin flip puts smoke at the head, and
                // otherwise smoke goes at the tail.
                if (currentElevgenScenario.ElevgenInitialData.ElevgenPlace != PlaceType.River && Utils.MyRandomFloat(0, 1, "Fumo da testa 0.5") < 0.5f)
                {
                    currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 90f, ElevgenRange2Pre = 100f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 60f };
                }
                else
                {
                    if (currentElevgenScenario.ElevgenInitialData.ElevgenPlace != PlaceType.River)
                    {
                        currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                        currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                        currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 0f, ElevgenRange2Pre = 15f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 60f };
                    }
                    else
                    {
                        // On the river, smoke is much rarer: 15% head smoke, then 15% of the
                        // remainder tail smoke, else no source at all.
                        if (Utils.MyRandomFloat(0, 1, "Fumo da testa su acqua 0.15") < 0.15f)
                        {                            
                            currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 90f, ElevgenRange2Pre = 100f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 90f };
                        }
                        else
                        {
                            if (Utils.MyRandomFloat(0, 1, "Fumo da coda su acqua 0.15") < 0.15f)
                            {
                                currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                                currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                                currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 0f, ElevgenRange2Pre = 15f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 90f };
                            }
                            else
                            {
                                // Leaves the scenario with neither fire nor smoke source.
                                currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                                currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = null;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            //niente
            if (currentElevgenScenario.ElevgenInitialData.ElevgenPlace != PlaceType.River && Utils.MyRandomFloat(0, 1, "Fumo da testa 0.5") < 0.5f)
            {
                // Same smoke-only rules as the engine fallback, used when nothing is burning.
                currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 90f, ElevgenRange2Pre = 100f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 60f };
            }
            else
            {
                if (currentElevgenScenario.ElevgenInitialData.ElevgenPlace != PlaceType.River)
                {
                    currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 0f, ElevgenRange2Pre = 15f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 60f };
                }
                else
                {
                    if (Utils.MyRandomFloat(0, 1, "Fumo da testa su acqua 0.15") < 0.15f)
                    {
                        currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                        currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                        currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 90f, ElevgenRange2Pre = 100f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 90f };
                    }
                    else
                    {
                        if (Utils.MyRandomFloat(0, 1, "Fumo da coda su acqua 0.15") < 0.15f)
                        {
                            currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType() { ElevgenRange1Pre = 0f, ElevgenRange2Pre = 15f, ElevgenRange1Post = 0f, ElevgenRange2Post = 100f, ElevgenTimeFromPreToPost = 90f };
                        }
                        else
                        {
                            currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                            currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = null;
                        }
                    }
                }
            }            
        }

        // Only the river scenario sets a water time.
        if(currentElevgenScenario.ElevgenInitialData.ElevgenPlace == PlaceType.River)
        {
            currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified = true;
            currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevel = 90;
        }
        else
        {
            // Following the XmlSerializer Specified convention, a false flag leaves the water time
            // out of the serialized scenario.
            currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified = false;
        }

        currentElevgenScenario.ElevgenPassengersAndCrew = new ElevgenPassengersAndCrewType();
		// Whatever branch ran last decides the seat length; zValue is a float widened to this
		// double field.
		currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage = zValue;

        // Left half is 0–50 and right half 50–100 of the cabin width.
        if (shouldPutOnLeftSide)
            currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatWidthPercentage = Utils.MyRandomFloat(0,50 , "Colonna utente");
        else
            currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatWidthPercentage = Utils.MyRandomFloat(50,100, "Colonna utente");

        shouldPutOnLeftSide = !shouldPutOnLeftSide;

        // More than two open exits allow a fuller cabin (10–50% seats) and more luggage takers
        // (0–30%); otherwise 10–20% and 0–10%.
        if (numberOfOpenExits > 2)
        {
            currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage = Utils.MyRandomFloat(10,50 , "Sedie occupate");
            currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage = Utils.MyRandomFloat(0, 30, "Con bagagli");
        }
        else
        {
            currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage = Utils.MyRandomFloat(10,20 , "Sedie occupate");
            currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage = Utils.MyRandomFloat(0,10 , "Con bagagli");
        }

        // Every passenger who does not take luggage counts as error-free; a 20% luggage draw gives
        // 80.
        currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenNoErrorPercentage = (100 - currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage);
        // Drawn independently of all damage and exit results.
        currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage = Utils.MyRandomFloat(0,100 , "Assistenti feriti");
    }
}
