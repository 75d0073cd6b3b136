/*
 * Runs a menu-driven editor that builds scenario objects and reads and writes them as XML files in
 * an "ELEVGENScenarios" folder under the working directory. All handlers share one scenario
 * object, currentElevgenScenario. Each ShowMenu call first copies the widgets of the closing menu
 * into it through SaveCurrentMenuData, then fills the widgets of the newly opened panel from it,
 * choosing the work by the panel's GameObject name. The toggle, slider and button handlers find
 * the widget that raised the event through EventSystem.current and write into the same scenario
 * straight away. A scenario must exist, from CreateNewScenario or from opening the load panel,
 * before any editing panel is opened, because those panels dereference its sub-objects without
 * checks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Schemas;

/// <summary>
/// Scene component whose public Change* methods take the new value of a toggle or slider as their
/// argument, matching the Toggle and Slider value-changed event signatures; the widget itself is
/// identified by name rather than passed in.
/// </summary>
public class ElevgenUI : MonoBehaviour
{
    /// <summary>
    /// Static reference set in Awake to the most recently awakened component; StartSimulation keeps
    /// that object alive across the scene load.
    /// </summary>
    public static ElevgenUI instance;
    /// <summary>
    /// The menu that is open now, or null before Start and after StartSimulation;
    /// SaveCurrentMenuData switches on its name, so it must be non-null whenever that method runs.
    /// </summary>
    private MobileMenu currentMenu;
    public MobileMenu createOrNewMenu;
    public MobileMenu initialDataMenu;
    /// <summary>
    /// Scenario being edited; opening the panel named NewOrLoadPanel sets it to null until
    /// CreateNewScenario or the load panel provides one.
    /// </summary>
    public ElevgenScenarioType currentElevgenScenario;
    private int currentPhase;
    /// <summary>
    /// Index into scenarioFileNames, and also the numeric suffix of the "ScenarioButton" object
    /// that is currently disabled to mark the selection.
    /// </summary>
    private int currentExistingScenarioSelection = 0;
    /// <summary>
    /// File paths found the last time the load panel opened; button i was created from
    /// scenarioFileNames[i], so the two stay aligned only until the panel is rebuilt.
    /// </summary>
    private string[] scenarioFileNames;
    /// <summary>
    /// Built once in Awake for ElevgenScenarioType and used for every read and write of scenario
    /// files.
    /// </summary>
    private XmlSerializer serializer;
    /// <summary>
    /// Set to First_Person_Active by StartSimulation just before the simulation scene loads.
    /// </summary>
    public MelmevelEnums.CameraAndControlMode cameraAndControlMode;
    public int ccRepetitions;
    public float ccSeconds;
    private Text warningText;

    public List<string> interestingEventsList;
    public List<string> inFlightPermanentTargetsList;
    public List<string> evacuationPermanentTargetsList;

    /// <summary>
    /// Compatibility List
    /// </summary>
    private bool[,] phaseEventCompatibilityMatrix = new bool[,] {
        { false, false, true, true, false, true, true }, //ArgsTisiphoneWarningSystemSwitchOff
        { false, false, true, true, false, true, true }, //ArgsTisiphoneWarningSystemSwitchOn
        { false, false, true, true, false, true, true }, //ArgsGPWSSwitchOff
        { true, true, true, true, false, true, true }, //ArgsGPWSSwitchOn
        { true, true, true, true, false, false, false }, //ArgsThroatleLowerThan80
        { true, true, true, true, false, false, false }, //ArgsThroatleBetween81and99
        { true, true, true, true, true, false, false }, //ArgsThroatleHigherThan100
        { true, true, true, true, false, false, false }, //ArgsAltitudeTargetSystemSwitchedOff
        { true, true, true, true, false, true, true}, //ArgsSpeedToTarget0to20
        { true, true, true, true, false, true, true}, //ArgsSpeedToTarget21to30
        { true, true, true, true, false, true, true}, //ArgsSpeedToTarget31to40
        { true, true, true, true, false, true, true}, //ArgsSpeedToTarget41to50
        { true, true, true, true, false, true, true}, //ArgsSpeedToTarget51to60
        { false, false, true, true, false, true, true}, //ArgsWingFlapsAltitudePermance
        { false, false, false, false, false, false, false } //ArgsWingFlaps
    };

    /// <summary>
    /// Awake runs before Start, so the static instance and the serializer exist before the first
    /// menu opens or any UI event arrives.
    /// </summary>
    private void Awake()
    {
        instance = this;
        serializer = new XmlSerializer(typeof(ElevgenScenarioType));
    }

    /// <summary>
    /// currentMenu is still null here, so ShowMenu saves nothing and only opens the first menu; the
    /// cursor is unlocked and shown so the menus can be clicked.
    /// </summary>
    private void Start()
    {
        ShowMenu(createOrNewMenu);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    /// <summary>
    /// Every sub-object is created because the editing panels read ElevgenInitialData,
    /// ElevgenDanger and ElevgenPassengersAndCrew without null checks. The damage set starts as an
    /// empty array, and the DamagePanel case later expands it to one entry per component.
    /// </summary>
    public void CreateNewScenario()
    {
        currentElevgenScenario = new ElevgenScenarioType();
        currentElevgenScenario.ElevgenInitialData = new ElevgenInitialDataType();
        currentElevgenScenario.ElevgenAircraftDamageSet = new ElevgenAircraftDamageType[0];
        currentElevgenScenario.ElevgenDanger = new ElevgenDangerType();
        currentElevgenScenario.ElevgenPassengersAndCrew = new ElevgenPassengersAndCrewType();
        // The menu open at this point is normally NewOrLoadPanel, which has no case in
        // SaveCurrentMenuData, so switching menus writes nothing into the fresh scenario.
        ShowMenu(initialDataMenu);
    }

    /// <summary>
    /// Switches from the open menu to the given one. The old menu's widgets are saved into the
    /// scenario first. The new panel's widgets are then loaded from the scenario, or the panel
    /// performs its own action (saving, listing files). Passing null only saves and closes.
    /// </summary>
    public void ShowMenu(MobileMenu menu)
    {
        if (currentMenu != null) //Hay algún menú abierto, por lo tanto hay que guardar datos y cerrarlo
        {
            // Must run before currentMenu is reassigned, because SaveCurrentMenuData picks its
            // case from currentMenu.name.
            SaveCurrentMenuData(); //Guardamos datos del menú actual
            currentMenu.IsOpen = false; //Cerramos el menú actual
        }

        currentMenu = menu; //Asignamos al menú actual el nuevo menú a abrir
        if (currentMenu != null)
        {
            currentMenu.IsOpen = true; //Abrimos el nuevo menú

            // Behaviour is selected by the panel GameObject's name; a panel with any other name is
            // only opened, and renaming one of these panels in the scene silently drops its
            // loading and saving.
            switch (currentMenu.name)
            {
                case "NewOrLoadPanel":
                    currentElevgenScenario = null; //Inicializamos por si se abre para seleccionar un Escenario existente
                    break;

                case "InitialDataPanel": //Si es un menú inicial hay que cargar los datos previamente guardados si existen
                    // The options are rebuilt every time from the PlaceType names in a fixed
                    // order, so the dropdown indices are 0 to 3 in the order listed, and the
                    // option texts match what Enum.Parse in SaveCurrentMenuData expects.
                    GameObject placeDropdown = GameObject.Find("PlaceDropdown");
                    Dropdown placeDropdownComponent = placeDropdown.GetComponent<Dropdown>();
                    placeDropdownComponent.ClearOptions();
                    List<string> typeOptions = new List<string>();
                    typeOptions.Add(PlaceType.AirportRunway.ToString()); typeOptions.Add(PlaceType.AirportOverrunArea.ToString()); typeOptions.Add(PlaceType.WildField.ToString()); typeOptions.Add(PlaceType.River.ToString());
                    placeDropdownComponent.AddOptions(typeOptions);

                    // A null name shows an empty field, so text left from an earlier scenario is
                    // never carried into this one.
                    if (currentElevgenScenario.ElevgenInitialData.ElevgenScenarioName != null)
                    {
                        GameObject.Find("NameInputField").GetComponent<InputField>().text = currentElevgenScenario.ElevgenInitialData.ElevgenScenarioName;
                    }
                    else
                    {
                        GameObject.Find("NameInputField").GetComponent<InputField>().text = string.Empty;
                    }

                    if (currentElevgenScenario.ElevgenInitialData.ElevgenScenarioDescription != null)
                    {
                        GameObject.Find("DescriptionInputField").GetComponent<InputField>().text = currentElevgenScenario.ElevgenInitialData.ElevgenScenarioDescription;
                    }
                    else
                    {
                        GameObject.Find("DescriptionInputField").GetComponent<InputField>().text = string.Empty;
                    }

                    // The stored place is matched by its enum name against the option texts; for
                    // example, a scenario with River selects index 3. If no option matches, the
                    // first option is selected instead.
                    int indexOfDropdownOption = GameObject.Find("PlaceDropdown").GetComponent<Dropdown>().options.FindIndex(o => (o.text == currentElevgenScenario.ElevgenInitialData.ElevgenPlace.ToString()));
                    if (indexOfDropdownOption >= 0)
                    {
                        GameObject.Find("PlaceDropdown").GetComponent<Dropdown>().value = indexOfDropdownOption;
                    }
                    else
                    {
                        GameObject.Find("PlaceDropdown").GetComponent<Dropdown>().value = 0;
                    }
                    break;

                // ShowMenu has already saved the previous panel's data before reaching this case,
                // so the file written here holds everything entered so far.
                case "SimulatePanel":
                    SaveScenario();
                    break;

                // The transform is that of the panel just opened; its SimulateButton and
                // EditButton children are enabled only when a scenario ends up selected.
                case "LoadPanel":
                    Transform simulatePanelTransform = currentMenu.GetComponent<Transform>();
                    RectTransform contentRectTransform = GameObject.Find("ScenariosContent").GetComponent<RectTransform>();
                    int numOfChildren = contentRectTransform.childCount; //Número de botones de escenarios de la vista Contenido del ScrollView
                    // Children are removed from last to first, so the remaining indices do not
                    // shift. DestroyImmediate removes them at once, so the GameObject.Find calls
                    // below cannot return an old "ScenarioButton0" in place of its replacement.
                    for (int i = numOfChildren - 1; i >= 0; i--)
                    {
                        Object.DestroyImmediate(contentRectTransform.GetChild(i).gameObject);
                    }

                    // A relative path, resolved against the process's working directory, the same
                    // folder SaveScenario writes to.
                    if (Directory.Exists("ELEVGENScenarios"))
                    {
                        // Every file in the folder is deserialized, whatever its extension; the
                        // order of this array defines the button numbering.
                        scenarioFileNames = Directory.GetFiles("ELEVGENScenarios");
                        if (scenarioFileNames.Length > 0)
                        {
                            for (int i = 0; i < scenarioFileNames.Length; i++)
                            {
                                FileStream fileStream = new FileStream(scenarioFileNames[i], FileMode.Open);
                                ElevgenScenarioType readScenario = (ElevgenScenarioType)serializer.Deserialize(fileStream);
                                fileStream.Close();
                                // The template is located with GameObject.Find, which only sees
                                // active objects, so it has to be active in the scene. Each clone
                                // is named "ScenarioButton" plus its index so that
                                // ChangeExistingScenarioSelection can parse the index back from
                                // the name.
                                GameObject buttonObject = (GameObject)Instantiate(GameObject.Find("ScenarioEntryPanelTemplate"));
                                buttonObject.name = "ScenarioButton" + i.ToString();
                                // Parenting keeps the world position, which can change the local
                                // scale under a scaled canvas, so the scale is reset to one
                                // afterwards.
                                buttonObject.GetComponent<RectTransform>().SetParent(GameObject.Find("ScenariosContent").GetComponent<RectTransform>(), true);
                                buttonObject.GetComponent<RectTransform>().localScale = Vector3.one;
                                GameObject.Find("ScenarioButton" + i.ToString()).GetComponent<RectTransform>().Find("NameText").GetComponent<Text>().text = readScenario.ElevgenInitialData.ElevgenScenarioName;
                                GameObject.Find("ScenarioButton" + i.ToString()).GetComponent<RectTransform>().Find("DescriptionText").GetComponent<Text>().text = readScenario.ElevgenInitialData.ElevgenScenarioDescription;
                            }

                            RectTransform contentPanelRectTransform = GameObject.Find("ScenariosContent").GetComponent<RectTransform>();
                            // Content height is 100 units per entry; for example, four files give
                            // a height of 400, so the scroll view can reach every button. The
                            // width is left unchanged.
                            contentPanelRectTransform.sizeDelta = new Vector2(contentPanelRectTransform.sizeDelta.x, scenarioFileNames.Length * 100);

                            // The first file is deserialized a second time so that Simulate and
                            // Edit act on it without a click. Its button is disabled to show that
                            // it is the selection.
                            currentExistingScenarioSelection = 0; //El primer escenario aparece seleccionado por defecto (y botón inhabilitado)
                            FileStream fileRead = new FileStream(scenarioFileNames[currentExistingScenarioSelection], FileMode.Open);
                            currentElevgenScenario = (ElevgenScenarioType)serializer.Deserialize(fileRead);
                            fileRead.Close();
                            GameObject.Find("ScenarioButton" + currentExistingScenarioSelection).GetComponent<Button>().interactable = false;
                            simulatePanelTransform.Find("SimulateButton").GetComponent<Button>().interactable = true;
                            simulatePanelTransform.Find("EditButton").GetComponent<Button>().interactable = true;
                        }
                        else //No hay escenarios guardados
                        {
                            // An empty folder disables both actions and leaves
                            // currentElevgenScenario as it was.
                            simulatePanelTransform.Find("SimulateButton").GetComponent<Button>().interactable = false;
                            simulatePanelTransform.Find("EditButton").GetComponent<Button>().interactable = false;
                        }
                    }
                    else
                    {
                        // A missing folder is treated the same as an empty one.
                        simulatePanelTransform.Find("SimulateButton").GetComponent<Button>().interactable = false;
                        simulatePanelTransform.Find("EditButton").GetComponent<Button>().interactable = false;
                    }
                    break;

                // Copies the five percentages into their sliders. The labels truncate the value,
                // so 37.9 shows as "37%". Afterwards, changes are written back live by
                // ChangePassenderAndCrewSlider rather than by SaveCurrentMenuData.
                case "PassengersAndCrewPanel":
                    GameObject.Find("UserSeatLengthPercentagePanel").GetComponent<Transform>().Find("Slider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage;
                    GameObject.Find("UserSeatWidthPercentagePanel").GetComponent<Transform>().Find("Slider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatWidthPercentage;
                    GameObject.Find("OccupiedSeatsPercentagePanel").GetComponent<Transform>().Find("Slider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage;
                    GameObject.Find("TakeLuggagePercentagePanel").GetComponent<Transform>().Find("Slider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage;
                    GameObject.Find("InjuredCrewPercentagePanel").GetComponent<Transform>().Find("Slider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage;

                    GameObject.Find("UserSeatLengthPercentagePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage).ToString() + "%";
                    GameObject.Find("UserSeatWidthPercentagePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatWidthPercentage).ToString() + "%";
                    GameObject.Find("OccupiedSeatsPercentagePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage).ToString() + "%";
                    GameObject.Find("TakeLuggagePercentagePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage).ToString() + "%";
                    GameObject.Find("InjuredCrewPercentagePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage).ToString() + "%";
                    break;

                // Every "D<component>Toggle" is cleared first so that flags from a previously
                // shown scenario do not remain. Toggles absent from the scene fail the implicit
                // bool check on UnityEngine.Object and are skipped.
                case "DamagePanel":
                    //Para Default
                    for (int i = 0; i < System.Enum.GetNames(typeof(ElevgenAircraftComponentType)).Length; i++)
                    {
                        GameObject toggleObject = GameObject.Find("D" + (System.Enum.GetNames(typeof(ElevgenAircraftComponentType))[i]) + "Toggle");
                        if (toggleObject)
                        {
                            toggleObject.GetComponent<Toggle>().isOn = false;
                        }
                    }

                    // The existing entries are copied into a list only so they can be looked up by
                    // component.
                    List<ElevgenAircraftDamageType> tList = new List<ElevgenAircraftDamageType>();
                    if (currentElevgenScenario.ElevgenAircraftDamageSet != null)
                    {
                        tList = new List<ElevgenAircraftDamageType>(currentElevgenScenario.ElevgenAircraftDamageSet);
                    }
                    // The damage set is rebuilt to exactly one entry per enum member, in enum
                    // order. Existing entries are kept as the same objects, and missing ones are
                    // created with both flags false. If the set holds two entries for one
                    // component, Find returns the first and the second is dropped. A new
                    // scenario's empty array becomes a full set of unbroken, unburnt entries.
                    ElevgenAircraftDamageType[] eaArray = new ElevgenAircraftDamageType[System.Enum.GetNames(typeof(ElevgenAircraftComponentType)).Length];
                    for (int i = 0; i < eaArray.Length; i++)
                    {
                        // GetNames and GetValues both list the members in the same order, so index
                        // i refers to the same component in the name loop above and in this
                        // lookup.
                        ElevgenAircraftDamageType found = tList.Find(x => x.ElevgenAircraftComponent == ((ElevgenAircraftComponentType)System.Enum.GetValues(typeof(ElevgenAircraftComponentType)).GetValue(i)));
                        if (found != null)
                        {
                            eaArray[i] = found;
                            if (found.ElevgenIsBroken)
                            {
                                GameObject toggleObject = GameObject.Find("D" + found.ElevgenAircraftComponent + "Toggle");
                                if (toggleObject)
                                {
                                    toggleObject.GetComponent<Toggle>().isOn = true;
                                }
                            }
                        }
                        else
                        {
                            eaArray[i] = new ElevgenAircraftDamageType();
                            eaArray[i].ElevgenAircraftComponent = (ElevgenAircraftComponentType)System.Enum.GetValues(typeof(ElevgenAircraftComponentType)).GetValue(i);
                            eaArray[i].ElevgenIsBroken = false;
                            eaArray[i].ElevgenIsOnFire = false;
                        }
                    }
                    // After this, ChangeDamageToggle can find an entry for every component by its
                    // name.
                    currentElevgenScenario.ElevgenAircraftDamageSet = eaArray;
                    //Fin para Default
                    break;

                // Same normalisation as the damage panel, but it uses the "F" toggles and the fire
                // flag, so the broken and burning flags for a component live in one shared entry.
                case "DangerPanel":
                    for (int i = 0; i < System.Enum.GetNames(typeof(ElevgenAircraftComponentType)).Length; i++)
                    {
                        GameObject toggleObject = GameObject.Find("F" + (System.Enum.GetNames(typeof(ElevgenAircraftComponentType))[i]) + "Toggle");
                        if (toggleObject)
                        {
                            toggleObject.GetComponent<Toggle>().isOn = false;
                        }
                    }

                    List<ElevgenAircraftDamageType> tFList = new List<ElevgenAircraftDamageType>();
                    if (currentElevgenScenario.ElevgenAircraftDamageSet != null)
                    {
                        tFList = new List<ElevgenAircraftDamageType>(currentElevgenScenario.ElevgenAircraftDamageSet);
                    }
                    ElevgenAircraftDamageType[] eaFArray = new ElevgenAircraftDamageType[System.Enum.GetNames(typeof(ElevgenAircraftComponentType)).Length];
                    for (int i = 0; i < eaFArray.Length; i++)
                    {
                        ElevgenAircraftDamageType found = tFList.Find(x => x.ElevgenAircraftComponent == ((ElevgenAircraftComponentType)System.Enum.GetValues(typeof(ElevgenAircraftComponentType)).GetValue(i)));
                        if (found != null)
                        {
                            eaFArray[i] = found;
                            if (found.ElevgenIsOnFire)
                            {
                                GameObject toggleObject = GameObject.Find("F" + found.ElevgenAircraftComponent + "Toggle");
                                if (toggleObject)
                                {
                                    toggleObject.GetComponent<Toggle>().isOn = true;
                                }
                            }
                        }
                        else
                        {
                            eaFArray[i] = new ElevgenAircraftDamageType();
                            eaFArray[i].ElevgenAircraftComponent = (ElevgenAircraftComponentType)System.Enum.GetValues(typeof(ElevgenAircraftComponentType)).GetValue(i);
                            eaFArray[i].ElevgenIsBroken = false;
                            eaFArray[i].ElevgenIsOnFire = false;
                        }
                    }
                    currentElevgenScenario.ElevgenAircraftDamageSet = eaFArray;

                    // The Specified flag follows the XmlSerializer convention of deciding whether
                    // the optional water value exists; when it is false, the field is blank rather
                    // than showing a stale number.
                    if (currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified)
                    {
                        GameObject.Find("WaterInputField").GetComponent<InputField>().text = currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevel.ToString();
                    }
                    else
                    {
                        GameObject.Find("WaterInputField").GetComponent<InputField>().text = string.Empty;
                    }

                    // Only the first fire source is shown and edited. A null or empty array means
                    // fire is off, and its cover panel is shown over the controls.
                    if ((currentElevgenScenario.ElevgenDanger.ElevgenFireSource != null) && (currentElevgenScenario.ElevgenDanger.ElevgenFireSource.Length > 0))
                    {
                        GameObject.Find("FireToggle").GetComponent<Toggle>().isOn = true;
                        GameObject.Find("DangerPanel").GetComponent<Transform>().Find("FCoverPanel").gameObject.SetActive(false);
                        GameObject.Find("FRange1PreSlider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Pre;
                        GameObject.Find("FRange2PreSlider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Pre;
                        GameObject.Find("FRange1PostSlider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Post;
                        GameObject.Find("FRange2PostSlider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Post;
                        GameObject.Find("FRange1PrePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Pre).ToString() + "%";
                        GameObject.Find("FRange2PrePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Pre).ToString() + "%";
                        GameObject.Find("FRange1PostPanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Post).ToString() + "%";
                        GameObject.Find("FRange2PostPanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Post).ToString() + "%";
                        GameObject.Find("FTimeInputField").GetComponent<InputField>().text = currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenTimeFromPreToPost.ToString();
                    }
                    else
                    {
                        // Fire off resets the controls to zero and clears the time, so values from
                        // another scenario cannot reappear if the user later switches fire on.
                        GameObject.Find("FireToggle").GetComponent<Toggle>().isOn = false;
                        GameObject.Find("DangerPanel").GetComponent<Transform>().Find("FCoverPanel").gameObject.SetActive(true);
                        GameObject.Find("FRange1PreSlider").GetComponent<Slider>().value = 0;
                        GameObject.Find("FRange2PreSlider").GetComponent<Slider>().value = 0;
                        GameObject.Find("FRange1PostSlider").GetComponent<Slider>().value = 0;
                        GameObject.Find("FRange2PostSlider").GetComponent<Slider>().value = 0;
                        GameObject.Find("FRange1PrePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = "0%";
                        GameObject.Find("FRange2PrePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = "0%";
                        GameObject.Find("FRange1PostPanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = "0%";
                        GameObject.Find("FRange2PostPanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = "0%";
                        GameObject.Find("FTimeInputField").GetComponent<InputField>().text = string.Empty;
                    }

                    // Smoke mirrors the fire block, using the "S" widgets and ElevgenSmokeSource.
                    if ((currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource != null) && (currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource.Length > 0))
                    {
                        GameObject.Find("SmokeToggle").GetComponent<Toggle>().isOn = true;
                        GameObject.Find("DangerPanel").GetComponent<Transform>().Find("SCoverPanel").gameObject.SetActive(false);
                        GameObject.Find("SRange1PreSlider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Pre;
                        GameObject.Find("SRange2PreSlider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre;
                        GameObject.Find("SRange1PostSlider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Post;
                        GameObject.Find("SRange2PostSlider").GetComponent<Slider>().value = (float)currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Post;
                        GameObject.Find("SRange1PrePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Pre).ToString() + "%";
                        GameObject.Find("SRange2PrePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre).ToString() + "%";
                        GameObject.Find("SRange1PostPanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Post).ToString() + "%";
                        GameObject.Find("SRange2PostPanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = ((int)currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Post).ToString() + "%";
                        GameObject.Find("STimeInputField").GetComponent<InputField>().text = currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost.ToString();
                    }
                    else
                    {
                        GameObject.Find("SmokeToggle").GetComponent<Toggle>().isOn = false;
                        GameObject.Find("DangerPanel").GetComponent<Transform>().Find("SCoverPanel").gameObject.SetActive(true);
                        GameObject.Find("SRange1PreSlider").GetComponent<Slider>().value = 0;
                        GameObject.Find("SRange2PreSlider").GetComponent<Slider>().value = 0;
                        GameObject.Find("SRange1PostSlider").GetComponent<Slider>().value = 0;
                        GameObject.Find("SRange2PostSlider").GetComponent<Slider>().value = 0;
                        GameObject.Find("SRange1PrePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = "0%";
                        GameObject.Find("SRange2PrePanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = "0%";
                        GameObject.Find("SRange1PostPanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = "0%";
                        GameObject.Find("SRange2PostPanel").GetComponent<Transform>().Find("ValueText").GetComponent<Text>().text = "0%";
                        GameObject.Find("STimeInputField").GetComponent<InputField>().text = string.Empty;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The first letter of the selected toggle's name, "F" or "S", chooses FCoverPanel or
    /// SCoverPanel. Switching off shows the cover, and switching on hides it. The scenario is not
    /// touched here; the fire and smoke sources are rebuilt from these toggles when the panel is
    /// left.
    /// </summary>
    public void ChangeFireSmokeToggle(bool isOn)
    {
        if ((EventSystem.current.currentSelectedGameObject.name == "FireToggle") || (EventSystem.current.currentSelectedGameObject.name == "SmokeToggle"))
        {
            string prefix = EventSystem.current.currentSelectedGameObject.name.Substring(0, 1);
            if (isOn)
            {
                GameObject.Find("DangerPanel").GetComponent<Transform>().Find(prefix + "CoverPanel").gameObject.SetActive(false);
            }
            else
            {
                GameObject.Find("DangerPanel").GetComponent<Transform>().Find(prefix + "CoverPanel").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The previously selected button is re-enabled before the index changes; otherwise it would
    /// stay disabled. A click on "ScenarioButton3" parses to 3 and loads scenarioFileNames[3], so
    /// the clicked object must be the button named when the load panel was built.
    /// </summary>
    public void ChangeExistingScenarioSelection()
    {
        GameObject.Find("ScenarioButton" + currentExistingScenarioSelection).GetComponent<Button>().interactable = true;
        currentExistingScenarioSelection = int.Parse(EventSystem.current.currentSelectedGameObject.name.Replace("ScenarioButton", string.Empty));
        FileStream fileRead = new FileStream(scenarioFileNames[currentExistingScenarioSelection], FileMode.Open);
        currentElevgenScenario = (ElevgenScenarioType)serializer.Deserialize(fileRead);
        fileRead.Close();
        GameObject.Find("ScenarioButton" + currentExistingScenarioSelection).GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Sets the default control mode, keeps this object for the next scene, closes the menu, and
    /// loads the scene whose name is the scenario's aircraft model.
    /// </summary>
    public void StartSimulation()
    {
        cameraAndControlMode = MelmevelEnums.CameraAndControlMode.First_Person_Active; //First_Person_Active por defecto

        //Para pasar datos entre escenas hay que mantener vivo el objeto
        DontDestroyOnLoad(gameObject);
        // Passing null makes ShowMenu save the open menu's fields into the scenario and close it,
        // leaving currentMenu null.
        ShowMenu(null); //Se cierra el menú de inicio
        // A scenario saved through the initial-data panel always carries AirbusA320, so a scene
        // with exactly that name must be in the build.
        UnityEngine.SceneManagement.SceneManager.LoadScene(currentElevgenScenario.ElevgenInitialData.ElevgenAircraftModel.ToString());
    }

    public void SaveScenario()
    {
        // The folder is created on the first save, so the load panel's existence check succeeds
        // afterwards.
        if (!Directory.Exists("ELEVGENScenarios"))
        {
            Directory.CreateDirectory("ELEVGENScenarios");
        }

        // This acts on currentMenu. When called from the SimulatePanel case, that is the simulate
        // panel, which has no case, so the preceding panel's data was already collected by
        // ShowMenu.
        SaveCurrentMenuData(); //Guardamos los datos que se puedan haber establecido
        // The file name is the scenario name, with characters not allowed in file names replaced
        // by '_', plus ".xml". FileMode.Create overwrites any scenario
        // with the same name, and an empty name gives a file called just ".xml".
        string fileName = currentElevgenScenario.ElevgenInitialData.ElevgenScenarioName ?? string.Empty;
        // The invalid set depends on the platform, but '/' is in it everywhere; for example, the
        // name "A/B" is saved as "A_B.xml".
        foreach (char invalidChar in Path.GetInvalidFileNameChars())
        {
            fileName = fileName.Replace(invalidChar, '_');
        }
        // Any existing file is truncated first, so a shorter scenario leaves none of the old XML
        // behind.
        FileStream file = new FileStream(Path.Combine("ELEVGENScenarios", fileName + ".xml"), FileMode.Create);
        serializer.Serialize(file, currentElevgenScenario);
        file.Close();
    }

    /// <summary>
    /// A toggle named "D" + name + "Toggle" yields name. Replace removes every "Toggle" in the
    /// name, and Substring drops the first character without checking it. Every entry whose
    /// component name matches gets the broken flag. If nothing matches, nothing changes, so the
    /// DamagePanel normalisation must have run first.
    /// </summary>
    public void ChangeDamageToggle(bool isOn)
    {
        if (EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
        {
            string code = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1);
            for (int i = 0; i < currentElevgenScenario.ElevgenAircraftDamageSet.Length; i++)
            {
                if (currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenAircraftComponent.ToString() == code)
                {
                    currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenIsBroken = isOn;
                }
            }
        }
    }

    /// <summary>
    /// Same name parsing as ChangeDamageToggle, but it sets the burning flag. Because the first
    /// character is dropped unchecked, the toggle's prefix letter does not decide which flag is
    /// written; only the method the event is wired to does.
    /// </summary>
    public void ChangeComponentFireToggle(bool isOn)
    {
        if (EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
        {
            string code = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1);
            for (int i = 0; i < currentElevgenScenario.ElevgenAircraftDamageSet.Length; i++)
            {
                if (currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenAircraftComponent.ToString() == code)
                {
                    currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenIsOnFire = isOn;
                }
            }
        }
    }

    /// <summary>
    /// The slider's parent panel name picks the field, and the panel's ValueText shows the
    /// truncated value. Changes go straight into the scenario because SaveCurrentMenuData has no
    /// case for this panel.
    /// </summary>
    public void ChangePassenderAndCrewSlider(float slideValue)
    {
        if (EventSystem.current.currentSelectedGameObject.GetComponent<Slider>())
        {
            Transform panelTransform = EventSystem.current.currentSelectedGameObject.GetComponent<Transform>().parent;
            panelTransform.Find("ValueText").GetComponent<Text>().text = ((int)slideValue).ToString() + "%";

            switch (panelTransform.name)
            {
                case "UserSeatLengthPercentagePanel":
                    currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage = slideValue;
                    break;

                case "UserSeatWidthPercentagePanel":
                    currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatWidthPercentage = slideValue;
                    break;

                case "OccupiedSeatsPercentagePanel":
                    currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage = slideValue;
                    break;

                case "TakeLuggagePercentagePanel":
                    currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage = slideValue;
                    // The luggage share and the no-error share are kept complementary; for
                    // example, a slider value of 30 stores 70 as the no-error percentage.
                    currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenNoErrorPercentage = 100 - slideValue;
                    break;

                case "InjuredCrewPercentagePanel":
                    currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage = slideValue;
                    break;

                default:
                    // An unrecognised panel only prints its name to the console and stores
                    // nothing.
                    print(panelTransform.name);
                    break;
            }
        }
    }

    /// <summary>
    /// Only the label is updated; the fire and smoke slider values are read into the scenario by
    /// SaveCurrentMenuData when the danger panel is left.
    /// </summary>
    public void ChangeFireAndSmokeSlider(float slideValue)
    {
        if (EventSystem.current.currentSelectedGameObject.GetComponent<Slider>())
        {
            Transform panelTransform = EventSystem.current.currentSelectedGameObject.GetComponent<Transform>().parent;
            panelTransform.Find("ValueText").GetComponent<Text>().text = ((int)slideValue).ToString() + "%";
        }
    }

    /// <summary>
    /// Only the initial-data and danger panels copy widget values here; the other panels write into
    /// the scenario as their events fire, so they need no case.
    /// </summary>
    private void SaveCurrentMenuData()
    {
        switch (currentMenu.name)
        {
            case "InitialDataPanel":
                currentElevgenScenario.ElevgenInitialData.ElevgenScenarioName = GameObject.Find("NameInputField").GetComponent<InputField>().text;
                currentElevgenScenario.ElevgenInitialData.ElevgenScenarioDescription = GameObject.Find("DescriptionInputField").GetComponent<InputField>().text;
                currentElevgenScenario.ElevgenInitialData.ElevgenAircraftModel = AircraftModelType.AirbusA320; //Solo existe este modelo de aeronave por el momento
                currentElevgenScenario.ElevgenInitialData.ElevgenPlace = PlaceType.AirportRunway;
                // The caption holds one of the PlaceType names added by ShowMenu, so Enum.Parse
                // maps it back; for example, "River" gives PlaceType.River.
                currentElevgenScenario.ElevgenInitialData.ElevgenPlace = (PlaceType)System.Enum.Parse(typeof(PlaceType), GameObject.Find("PlaceDropdown").GetComponent<Dropdown>().captionText.text);
                break;

            case "DangerPanel":
                // A blank field clears the Specified flag, so the water value counts as unset and
                // ShowMenu shows the field empty next time. Otherwise the text is parsed with
                // double.Parse, which follows the current culture's number format.
                if (GameObject.Find("WaterInputField").GetComponent<InputField>().text != string.Empty)
                {
                    currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified = true;
                    currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevel = double.Parse(GameObject.Find("WaterInputField").GetComponent<InputField>().text);
                }
                else
                {
                    currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified = false;
                }

                // Fire on replaces any existing sources with exactly one new source built from the
                // four sliders, so any extra sources in a loaded file are lost on save. Fire off
                // stores null, which ShowMenu reads as off.
                if (GameObject.Find("FireToggle").GetComponent<Toggle>().isOn)
                {
                    currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new ElevgenDangerDynamicsType[1];
                    currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new ElevgenDangerDynamicsType();
                    currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Pre = GameObject.Find("FRange1PreSlider").GetComponent<Slider>().value;
                    currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Pre = GameObject.Find("FRange2PreSlider").GetComponent<Slider>().value;
                    currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Post = GameObject.Find("FRange1PostSlider").GetComponent<Slider>().value;
                    currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Post = GameObject.Find("FRange2PostSlider").GetComponent<Slider>().value;
                    // A blank time field is stored as 0; any other text goes through float.Parse.
                    if (GameObject.Find("FTimeInputField").GetComponent<InputField>().text == string.Empty)
                    {
                        currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenTimeFromPreToPost = 0;
                    }
                    else
                    {
                        currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenTimeFromPreToPost = float.Parse(GameObject.Find("FTimeInputField").GetComponent<InputField>().text);
                    }
                }
                else
                {
                    currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
                }

                // Smoke follows the same rules as fire, using the "S" widgets: one source when on,
                // null when off, and a blank time stored as 0.
                if (GameObject.Find("SmokeToggle").GetComponent<Toggle>().isOn)
                {
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new ElevgenDangerDynamicsType[1];
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new ElevgenDangerDynamicsType();
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Pre = GameObject.Find("SRange1PreSlider").GetComponent<Slider>().value;
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre = GameObject.Find("SRange2PreSlider").GetComponent<Slider>().value;
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Post = GameObject.Find("SRange1PostSlider").GetComponent<Slider>().value;
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Post = GameObject.Find("SRange2PostSlider").GetComponent<Slider>().value;
                    if (GameObject.Find("STimeInputField").GetComponent<InputField>().text == string.Empty)
                    {
                        currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost = 0;
                    }
                    else
                    {
                        currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost = float.Parse(GameObject.Find("STimeInputField").GetComponent<InputField>().text);
                    }
                }
                else
                {
                    currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = null;
                }
                break;
        }
    }
}
