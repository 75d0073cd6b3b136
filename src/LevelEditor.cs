using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// This drives the editor panels in a fixed order: location, components, danger, user area,
/// passengers and crew, then loading. Each panel change saves the panel being left and then sets up
/// the interactable and checked toggles of the one opened.
/// </summary>
public class LevelEditor : MonoBehaviour
{
	/// <summary>
	/// Permette di ottenere una istanza dello script da altri script.
	/// </summary>
	public static LevelEditor instance;
	/// <summary>
	/// Panel corrente.
	/// </summary>
	private MobileMenu currentMenu;
	/// <summary>
	/// Menu di selezione del luogo.
	/// </summary>
	public MobileMenu locationMenu;
	/// <summary>
	/// Menu di erogazione del malfunzionamento.
	/// </summary>
	public MobileMenu componentMenu;
	/// <summary>
	/// Menu di erogazione del pericolo.
	/// </summary>
	public MobileMenu dangerMenu;
	/// <summary>
	/// Menu di scelta della posizione di interesse dell'utente.
	/// </summary>
	public MobileMenu userLocationMenu;
	/// <summary>
	/// Menu di scelta della distribuzione di persone all'interno dell'aereo.
	/// </summary>
	public MobileMenu passengersMenu;
	/// <summary>
	/// Menu di caricamento della prossima scena.
	/// </summary>
	public MobileMenu loadingMenu;
	/// <summary>
	/// Script accessorio dello scenario attuale.
	/// </summary>
	private ElevgenEditorScenario elevgenEditorScenario;
	/// <summary>
	/// Toggle della testa danneggiata.
	/// </summary>
	private Toggle dHeadT;
	/// <summary>
	/// Toggle della coda danneggiata.
	/// </summary>
	private Toggle dTailT;
	/// <summary>
	/// Toggle dell'ala sinistra danneggiata.
	/// </summary>
	private Toggle dLeftWingT;
	/// <summary>
	/// Toggle dell'ala destra danneggiata.
	/// </summary>
	private Toggle dRightWingT;
	/// <summary>
	/// Toggle della testa in fiamme.
	/// </summary>
	private Toggle fHeadT;
	/// <summary>
	/// Toggle della coda in fiamme.
	/// </summary>
	private Toggle fTailT;
	/// <summary>
	/// Toggle del motore sinistro in fiamme.
	/// </summary>
	private Toggle fLeftEngineT;
	/// <summary>
	/// Toggle del motore destro in fiamme.
	/// </summary>
	private Toggle fRightEngineT;

	/// <summary>
	/// Set only by ContinueToScene. The loading coroutine waits on it before activating the scene.
	/// </summary>
	private bool canLoadScene;

	/// <summary>
	/// The instance is assigned in Awake so other scripts can reach it from their own Start.
	/// </summary>
	private void Awake()
	{
		// Ottieni l'istanza dello script.
		instance = this;
	}

	void Start()
	{
		// Ottieni i toggle.
		dHeadT = Utility.RecursiveSearch(transform, "DHeadToggle").GetComponent<Toggle>();
		// These lookups assume every toggle exists under this object. A missing one leaves nothing
		// to call GetComponent on and stops Start.
		dTailT = Utility.RecursiveSearch(transform, "DTailToggle").GetComponent<Toggle>();
		dLeftWingT = Utility.RecursiveSearch(transform, "DLeftWingToggle").GetComponent<Toggle>();
		dRightWingT = Utility.RecursiveSearch(transform, "DRightWingToggle").GetComponent<Toggle>();
		fHeadT = Utility.RecursiveSearch(transform, "FHeadToggle").GetComponent<Toggle>();
		fTailT = Utility.RecursiveSearch(transform, "FTailToggle").GetComponent<Toggle>();
		fLeftEngineT = Utility.RecursiveSearch(transform, "FLeftEngineToggle").GetComponent<Toggle>();
		fRightEngineT = Utility.RecursiveSearch(transform, "FRightEngineToggle").GetComponent<Toggle>();
		// Ottieni lo script accessorio dello scenario attuale.
		elevgenEditorScenario = FindObjectOfType<ElevgenEditorScenario>();
		// An existing scenario object means a scenario was already built, so the editor opens on
		// the last panel with that data.
		if (elevgenEditorScenario)
		{
			// Passa al panel.
			ShowMenu(passengersMenu);
		}
		else
		{
			// Istanzia l'oggetto.
			Instantiate(Resources.Load("Prefabs/ElevgenEditorScenario"));
			// Ottieni lo script accessorio dello scenario attuale.
			elevgenEditorScenario = FindObjectOfType<ElevgenEditorScenario>();
			// Crea un nuovo scenario.
			elevgenEditorScenario.currentElevgenScenario = new Schemas.ElevgenScenarioType();
			// A new scenario starts with the A320 model, an empty damage set (filled in when
			// ComponentPanel opens) and empty danger and passenger sections.
			elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData = new Schemas.ElevgenInitialDataType();
			elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenScenarioName = "Level editor scenario";
			elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenScenarioDescription = string.Empty;
			elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenAircraftModel = Schemas.AircraftModelType.AirbusA320;
			elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet = new Schemas.ElevgenAircraftDamageType[0];
			elevgenEditorScenario.currentElevgenScenario.ElevgenDanger = new Schemas.ElevgenDangerType();
			elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew = new Schemas.ElevgenPassengersAndCrewType();
			// Passa al panel.
			ShowMenu(locationMenu);
		}

		// Avvia la dissolvenza.
		StartCoroutine(FadeIn());
	}

	private IEnumerator FadeIn()
	{
		// Aspetta.
		yield return new WaitForSeconds(0.5f);
		// Dissolvi.
		FadeInOut.instance.FadeIn(2.5f);
	}

	/// <summary>
	/// Permette di passare al panel successivo.
	/// </summary>
	public void Next()
	{
		// Se il panel corrente non è nullo.
		if (currentMenu != null)
		{
			// Analizza il panel corrente.
			switch (currentMenu.name)
			{
				// Se il panel corrente è "LocationPanel",
				case "LocationPanel":
					// vai al panel "ComponentPanel".
					ShowMenu(componentMenu);
					break;
				// Se il panel corrente è "ComponentPanel",
				case "ComponentPanel":
					// vai al panel "DangerPanel".
					ShowMenu(dangerMenu);
					break;
				// Se il panel corrente è "DangerPanel",
				case "DangerPanel":
					// vai al panel "UserLocationPanel".
					ShowMenu(userLocationMenu);
					break;
				// Se il panel corrente è "UserLocationPanel",
				case "UserLocationPanel":
					// vai al panel "PassengersAndCrewPanel".
					ShowMenu(passengersMenu);
					break;
				// Se il panel corrente è "PassengersAndCrewPanel",
				case "PassengersAndCrewPanel":
					// avvia la simulazione.
					StartSimulation();
					break;
			}
		}
	}

	/// <summary>
	/// Permette di tornare al panel precedente.
	/// </summary>
	public void Back()
	{
		// Se il panel corrente non è nullo.
		if (currentMenu != null)
		{
			// Analizza il panel corrente.
			switch (currentMenu.name)
			{
				// Se il panel corrente è "LocationPanel",
				case "LocationPanel":
					// torna al menu.
					SceneManager.LoadScene("EG_Menu_Mobile");
					break;
				// Se il panel corrente è "ComponentPanel",
				case "ComponentPanel":
					// resetta i malfunzionamenti.
					for (int i = 0; i < elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet.Length; i++)
					{
						// Resetta il malfunzionamento.
						elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenIsBroken = false;
						// Both damage and fire are cleared, so going back to LocationPanel starts
						// the component choice from nothing.
						elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenIsOnFire = false;
					}
					// Abilita i toggle deselezionabili.
					dHeadT.interactable = dTailT.interactable = dLeftWingT.interactable = dRightWingT.interactable = fHeadT.interactable = fTailT.interactable = fLeftEngineT.interactable = fRightEngineT.interactable = true;
					// The editor-side flags must be cleared together with the scenario flags,
					// because the toggle locking and the danger rules read only these flags.
					elevgenEditorScenario.dHead = elevgenEditorScenario.dLeftWing = elevgenEditorScenario.dRightWing = elevgenEditorScenario.dTail = elevgenEditorScenario.fHead = elevgenEditorScenario.fLeftEngine = elevgenEditorScenario.fRightEngine = elevgenEditorScenario.fTail = false;
					
					// torna al panel "LocationPanel".
					ShowMenu(locationMenu);
					break;
				// Se il panel corrente è "DangerPanel",
				case "DangerPanel":
					// torna al panel "ComponentPanel".
					elevgenEditorScenario.currentFireAndSmokeDynamics = string.Empty;
					ShowMenu(componentMenu);
					break;
				// Se il panel corrente è "UserLocationPanel",
				case "UserLocationPanel":
					// restora la posizione dell'utente.
					elevgenEditorScenario.currentMapPlace = -1;
					// torna al panel "DangerPanel".
					ShowMenu(dangerMenu);
					break;
				// Se il panel corrente è "PassengersAndCrewPanel",
				case "PassengersAndCrewPanel":
					// restora le preferenze sulla distribuzione delle persone all'interno dell'aereo.
					elevgenEditorScenario.currentOtherPassengers = -1;
					// Restoring -1 lets the defaults reapply when the panel opens again: 1 for
					// passengers, 0 for luggage, 2 for crew.
					elevgenEditorScenario.currentLuggage = -1;
					elevgenEditorScenario.currentCrew = -1;
					// torna al panel "UserLocationPanel".
					ShowMenu(userLocationMenu);
					break;
			}
		}
	}

	/// <summary>
	/// Permette di mostrare un panel.
	/// </summary>
	/// <param name="menu">Menu di partenza.</param>
	public void ShowMenu(MobileMenu menu)
	{
		// Se il panel corrente non è nullo.
		if (currentMenu != null)
		{
			// Salva la panel.
			SaveCurrentMenuData();
			// Chiudi il panel corrente.
			currentMenu.IsOpen = false;
		}
		// Salva il panel di partenza come panel corrente.
		currentMenu = menu;
		// Se il panel corrente non è nullo.
		if (currentMenu != null)
		{
			// Apri il panel di partenza.
			currentMenu.IsOpen = true;
			// Analizza il panel corrente.
			switch (currentMenu.name)
			{
				// Se il panel corrente è "LocationPanel",
				case "LocationPanel":
					// analizza le proprietà correnti del luogo dell'emergenza.
					if (elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenPlace == Schemas.PlaceType.None) {
						// A place of None is replaced with AirportRunway, so exactly one place
						// toggle ends up on.
						elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenPlace = Schemas.PlaceType.AirportRunway;
					}
					for (int i = 0; i < System.Enum.GetNames(typeof(Schemas.PlaceType)).Length; i++)
					{
						// Ottieni un toggle della lista.
						GameObject toggle = GameObject.Find("P" + System.Enum.GetNames(typeof(Schemas.PlaceType))[i] + "Toggle");
						if (toggle)
						{
							// Se il luogo corrente dell'emergenza corrisponde con i toggle.
							if (elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenPlace.ToString() == System.Enum.GetNames(typeof(Schemas.PlaceType))[i])
							{
								// Attiva il toggle.
								toggle.GetComponent<Toggle>().isOn = true;
							}
							else
							{
								// Disattiva il toggle.
								toggle.GetComponent<Toggle>().isOn = false;
							}
						}
					}
					break;
				// Se il panel corrente è "ComponentPanel",
				case "ComponentPanel":
					// imposta i toggle di malfunzionamento a falso.
					for (int i = 0; i < System.Enum.GetNames(typeof(Schemas.ElevgenAircraftComponentType)).Length; i++)
					{
						// Ottieni un toggle della lista.
						GameObject dToggle = GameObject.Find("D" + System.Enum.GetNames(typeof(Schemas.ElevgenAircraftComponentType))[i] + "Toggle");
						// All damage toggles are cleared first, so the loop below leaves on only
						// those of broken components. A missing toggle is skipped.
						if (dToggle) dToggle.GetComponent<Toggle>().isOn = false;
					}
					// Ottieni la lista di malfunzionamenti.
					List<Schemas.ElevgenAircraftDamageType> current_elevgenAircraftDamageSet = new List<Schemas.ElevgenAircraftDamageType>();
					if (elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet != null) current_elevgenAircraftDamageSet = new List<Schemas.ElevgenAircraftDamageType>(elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet);
					// Resetta i malfunzionamenti.
					Schemas.ElevgenAircraftDamageType[] new_elevgenAircraftDamageSet = new Schemas.ElevgenAircraftDamageType[System.Enum.GetNames(typeof(Schemas.ElevgenAircraftComponentType)).Length];
					for (int i = 0; i < new_elevgenAircraftDamageSet.Length; i++)
					{
						// Ottieni un malfunzionamento della lista corrente.
						Schemas.ElevgenAircraftDamageType current_elevgenAircraftDamage = current_elevgenAircraftDamageSet.Find(x => x.ElevgenAircraftComponent == (Schemas.ElevgenAircraftComponentType)System.Enum.GetValues(typeof(Schemas.ElevgenAircraftComponentType)).GetValue(i));
						// Se il malfunzionamento non è nullo.
						if (current_elevgenAircraftDamage != null)
						{
							// Salvalo.
							new_elevgenAircraftDamageSet[i] = current_elevgenAircraftDamage;
							// Se il malfunzionamento è rotto.
							if (current_elevgenAircraftDamage.ElevgenIsBroken)
							{
								// Ottieni il toggle corrispondente.
								GameObject dToggle = GameObject.Find("D" + current_elevgenAircraftDamage.ElevgenAircraftComponent + "Toggle");
								// Se il toggle non è nullo.
								if (dToggle)
								{
									// Imposta il toggle a vero.
									dToggle.GetComponent<Toggle>().isOn = true;
								}
							}
						}
						else
						{
							// Resetta il malfunzionamento.
							new_elevgenAircraftDamageSet[i] = new Schemas.ElevgenAircraftDamageType();
							new_elevgenAircraftDamageSet[i].ElevgenAircraftComponent = (Schemas.ElevgenAircraftComponentType)System.Enum.GetValues(typeof(Schemas.ElevgenAircraftComponentType)).GetValue(i);
							new_elevgenAircraftDamageSet[i].ElevgenIsBroken = false;
							new_elevgenAircraftDamageSet[i].ElevgenIsOnFire = false;
						}
					}

					// Salva la lista dei malfunzionamenti rivista.
					elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet = new_elevgenAircraftDamageSet;

					// imposta i toggle di fuoco a falso.
					for (int i = 0; i < System.Enum.GetNames(typeof(Schemas.ElevgenAircraftComponentType)).Length; i++)
					{
						// Ottieni un toggle della lista.
						GameObject fToggle = GameObject.Find("F" + System.Enum.GetNames(typeof(Schemas.ElevgenAircraftComponentType))[i] + "Toggle");
						if (fToggle) fToggle.GetComponent<Toggle>().isOn = false;
					}
					// Ottieni la lista di fuochi.
					List<Schemas.ElevgenAircraftDamageType> current_elevgenAircraft = new List<Schemas.ElevgenAircraftDamageType>();
					// This second pass runs over the array just rebuilt, so every component is
					// found. Its only effect is turning on the fire toggles whose component is
					// burning.
					if (elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet != null) current_elevgenAircraft = new List<Schemas.ElevgenAircraftDamageType>(elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet);
					// Resetta i fuochi.
					Schemas.ElevgenAircraftDamageType[] new_elevgenAircraft = new Schemas.ElevgenAircraftDamageType[System.Enum.GetNames(typeof(Schemas.ElevgenAircraftComponentType)).Length];
					for (int i = 0; i < new_elevgenAircraft.Length; i++)
					{
						// Ottieni un fuoco della lista corrente.
						Schemas.ElevgenAircraftDamageType current_elevgenAircraftDamage = current_elevgenAircraft.Find(x => x.ElevgenAircraftComponent == (Schemas.ElevgenAircraftComponentType)System.Enum.GetValues(typeof(Schemas.ElevgenAircraftComponentType)).GetValue(i));
						// Se il fuoco non è nullo.
						if (current_elevgenAircraftDamage != null)
						{
							// Salvalo.
							new_elevgenAircraft[i] = current_elevgenAircraftDamage;
							// Se il componente è in fiamme.
							if (current_elevgenAircraftDamage.ElevgenIsOnFire)
							{
								// Ottieni il toggle corrispondente.
								GameObject fToggle = GameObject.Find("F" + current_elevgenAircraftDamage.ElevgenAircraftComponent + "Toggle");
								// Se il toggle non è nullo.
								if (fToggle)
								{
									// Imposta il toggle a vero.
									fToggle.GetComponent<Toggle>().isOn = true;
								}
							}
						}
						else
						{
							// Resetta il fuoco.
							new_elevgenAircraft[i] = new Schemas.ElevgenAircraftDamageType();
							new_elevgenAircraft[i].ElevgenAircraftComponent = (Schemas.ElevgenAircraftComponentType)System.Enum.GetValues(typeof(Schemas.ElevgenAircraftComponentType)).GetValue(i);
							new_elevgenAircraft[i].ElevgenIsBroken = false;
							new_elevgenAircraft[i].ElevgenIsOnFire = false;
						}
					}

					// Salva la lista dei fuochi rivista.
					elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet = new_elevgenAircraft;

					// Aggiorna i toggle abilitati nella fase di erogazione dei malfunzionamenti.
					UpdateEnabledComponentToggles();

					break;
				// Se il panel corrente è "DangerPanel",
				case "DangerPanel":
					// abilita o disabilita i toggle.
					List<string> toggles = new List<string>();
					toggles.Add("FireAndSmokeFromHeadToTail");
					toggles.Add("FireAndSmokeFromTailToHead");
					toggles.Add("FireAndSmokeFromWingsToHeadAndTail");
					toggles.Add("SmokeFromHeadToTail");
					toggles.Add("SmokeFromTailToHead");
					toggles.Add("None");
					// Conta le uscite di emergenza funzionanti.
					CountUsableExits();
					// Crea una lista di toggle da abilitare (gli altri vengono automaticamente disabilitati).
					List<string> togglesToEnable = new List<string>();
					// The chain is first-match: a burning, undamaged head overrides every later
					// rule, and only the else branch can enable several dynamics at once. The
					// current choice is filled in only when empty, so a choice made earlier
					// survives a return to this panel.
					if (elevgenEditorScenario.fHead && !elevgenEditorScenario.dHead)
					{
						togglesToEnable.Add("FireAndSmokeFromHeadToTail");
						if (elevgenEditorScenario.currentFireAndSmokeDynamics == string.Empty) elevgenEditorScenario.currentFireAndSmokeDynamics = "FireAndSmokeFromHeadToTail";
					}
					else if (elevgenEditorScenario.fTail && !elevgenEditorScenario.dTail)
					{
						togglesToEnable.Add("FireAndSmokeFromTailToHead");
						if (elevgenEditorScenario.currentFireAndSmokeDynamics == string.Empty) elevgenEditorScenario.currentFireAndSmokeDynamics = "FireAndSmokeFromTailToHead";
					}
					else if (elevgenEditorScenario.fLeftEngine && elevgenEditorScenario.fRightEngine)
					{
						togglesToEnable.Add("FireAndSmokeFromWingsToHeadAndTail");
						if (elevgenEditorScenario.currentFireAndSmokeDynamics == string.Empty) elevgenEditorScenario.currentFireAndSmokeDynamics = "FireAndSmokeFromWingsToHeadAndTail";
					}
					else if (elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenPlace == Schemas.PlaceType.River)
					{
						// On the river only the two smoke dynamics and None are offered, and None
						// is the default.
						togglesToEnable.Add("SmokeFromHeadToTail");
						togglesToEnable.Add("SmokeFromTailToHead");
						togglesToEnable.Add("None");
						if (elevgenEditorScenario.currentFireAndSmokeDynamics == string.Empty) elevgenEditorScenario.currentFireAndSmokeDynamics = "None";
					}
					else
					{
						if (!elevgenEditorScenario.dHead)
						{
							togglesToEnable.Add("FireAndSmokeFromHeadToTail");
							if (elevgenEditorScenario.currentFireAndSmokeDynamics == string.Empty) elevgenEditorScenario.currentFireAndSmokeDynamics = "FireAndSmokeFromHeadToTail";
						}
						// Tail-to-head fire is offered only while at least three of the four exit
						// groups are counted as usable.
						if (elevgenEditorScenario.usableExits >= 3)
						{
							togglesToEnable.Add("FireAndSmokeFromTailToHead");
							if (elevgenEditorScenario.currentFireAndSmokeDynamics == string.Empty) elevgenEditorScenario.currentFireAndSmokeDynamics = "FireAndSmokeFromTailToHead";
						}
						if (elevgenEditorScenario.fLeftEngine || elevgenEditorScenario.fRightEngine)
						{
							togglesToEnable.Add("FireAndSmokeFromWingsToHeadAndTail");
							if (elevgenEditorScenario.currentFireAndSmokeDynamics == string.Empty) elevgenEditorScenario.currentFireAndSmokeDynamics = "FireAndSmokeFromWingsToHeadAndTail";
						}
						togglesToEnable.Add("SmokeFromHeadToTail");
						togglesToEnable.Add("SmokeFromTailToHead");
						// The defaults inside the else branch are taken in order, so the first
						// dynamic added becomes the default. Example: an undamaged head gives
						// FireAndSmokeFromHeadToTail even when three or more exits would also
						// allow FireAndSmokeFromTailToHead.
						if (elevgenEditorScenario.currentFireAndSmokeDynamics == string.Empty) elevgenEditorScenario.currentFireAndSmokeDynamics = "SmokeFromHeadToTail";
					}

					// Per ogni toggle di pericolo,
					for (int i = 0; i < toggles.Count; i++)
					{
						// disabilitalo o abilitalo.
						GameObject toggle = GameObject.Find("S" + toggles[i] + "Toggle");
						if (toggle)
						{
							if (togglesToEnable.Contains(toggles[i]))
							{
								toggle.GetComponent<Toggle>().interactable = true;
							}
							else
							{
								toggle.GetComponent<Toggle>().interactable = false;
							}
							// Se il toggle corrisponde con il pericolo corrente,
							if (elevgenEditorScenario.currentFireAndSmokeDynamics == toggles[i])
							{
								// impostalo a vero.
								toggle.GetComponent<Toggle>().isOn = true;
							}
							else
							{
								// impostalo a falso.
								toggle.GetComponent<Toggle>().isOn = false;
							}
						}
					}

					break;
				// Se il panel corrente è "UserLocationPanel",
				case "UserLocationPanel":
					List<int> togglesToEnable1 = new List<int>();
					// abilita o disabilita i toggle.
					for (int i = 0; i < 6; i++)
					{
						togglesToEnable1.Add(i);
					}

					// usableExits is recounted here before the branches below subtract from it, so
					// reopening this panel through Back starts again from the full count.
					CountUsableExits();
					switch (elevgenEditorScenario.currentFireAndSmokeDynamics)
					{
						case "FireAndSmokeFromHeadToTail":
							// Disabilita prua-fond./prua-poppa.
							togglesToEnable1.Remove(0);
							// Disabilita, eventualmente, prua-CG.
							if (elevgenEditorScenario.fHead)
							{
								togglesToEnable1.Remove(1);
							}
							else if (!elevgenEditorScenario.dHead)
							{
								// Sottrai le uscite prua (da sopra).
								elevgenEditorScenario.usableExits -= 1;
							}
							// Imposta un luogo di default.
							if (elevgenEditorScenario.currentMapPlace == -1)
							{
								// Area 3 is the default when no area has been chosen. The value -1
								// marks "unset" and is restored by Back from this panel.
								elevgenEditorScenario.currentMapPlace = 3;
							}
							break;
						case "FireAndSmokeFromTailToHead":
							// Disabilita coda-CG.
							togglesToEnable1.Remove(5);
							// Disabilita, eventualmente, prua-fond.
							if (elevgenEditorScenario.dHead)
							{
								togglesToEnable1.Remove(0);
								// Disabilita, eventualmente, prua-CG.
								togglesToEnable1.Remove(1);
							}
							// Sottrai le uscite coda danneggiata (da sopra).
							if (elevgenEditorScenario.dTail || !elevgenEditorScenario.fTail)
							{
								elevgenEditorScenario.usableExits -= 1;
							}
							// Imposta un luogo di default.
							if (elevgenEditorScenario.currentMapPlace == -1)
							{
								elevgenEditorScenario.currentMapPlace = 3;
							}
							break;
						case "FireAndSmokeFromWingsToHeadAndTail":
							// Disabilita CG-ala sinistra/CG-ala destra/fond.-CG/porta3.
							togglesToEnable1.Remove(1);
							togglesToEnable1.Remove(2);
							togglesToEnable1.Remove(3);
							// Disabilita, eventualmente, prua-fond.
							if (elevgenEditorScenario.dHead)
							{
								togglesToEnable1.Remove(0);
							}
							// Imposta un luogo di default.
							if (elevgenEditorScenario.currentMapPlace == -1)
							{
								// Wing fire removes areas 1 to 3, so its default is area 4 rather
								// than 3.
								elevgenEditorScenario.currentMapPlace = 4;
							}
							// Sottrai le uscite ali danneggiate (da sopra).
							if (!elevgenEditorScenario.dLeftWing && !elevgenEditorScenario.fLeftEngine)
							{
								elevgenEditorScenario.usableExits -= 1;
							}
							if (!elevgenEditorScenario.dRightWing && !elevgenEditorScenario.fRightEngine)
							{
								elevgenEditorScenario.usableExits -= 1;
							}
							break;
						case "SmokeFromHeadToTail":
							// Disabilita, eventualmente, prua-fond.
							if (elevgenEditorScenario.dHead)
							{
								togglesToEnable1.Remove(0);
								// Disabilita, eventualmente, prua-CG.
								togglesToEnable1.Remove(1);
							}
							// Imposta un luogo di default.
							if (elevgenEditorScenario.currentMapPlace == -1)
							{
								elevgenEditorScenario.currentMapPlace = 3;
							}
							break;
						case "SmokeFromTailToHead":
							// Disabilita, eventualmente, prua-fond.
							if (elevgenEditorScenario.dHead)
							{
								togglesToEnable1.Remove(0);
								// Disabilita, eventualmente, prua-CG.
								togglesToEnable1.Remove(1);
							}
							// Imposta un luogo di default.
							if (elevgenEditorScenario.currentMapPlace == -1)
							{
								elevgenEditorScenario.currentMapPlace = 3;
							}
							break;
						case "None":
							// Disabilita, eventualmente, prua-fond.
							if (elevgenEditorScenario.dHead)
							{
								togglesToEnable1.Remove(0);
								// Disabilita, eventualmente, prua-CG.
								togglesToEnable1.Remove(1);
							}
							// Imposta un luogo di default.
							if (elevgenEditorScenario.currentMapPlace == -1)
							{
								elevgenEditorScenario.currentMapPlace = 3;
							}
							break;
					}

					for (int i = 0; i < 6; i++)
					{
						// Ottieni un toggle della lista.
						GameObject toggle = GameObject.Find("M" + i + "Toggle");
						// A missing toggle is skipped. The stored area is still kept even when its
						// toggle is now non-interactable.
						if (toggle)
						{
							// Se non contengo il toggle,
							if (!togglesToEnable1.Contains(i))
							{
								// disabilitalo.
								toggle.GetComponent<Toggle>().interactable = false;
							}
							else
							{
								// abilitalo.
								toggle.GetComponent<Toggle>().interactable = true;
							}
							// Se il luogo del toggle corrisponde con il corrente,
							if (i == elevgenEditorScenario.currentMapPlace)
							{
								// impostalo a vero.
								toggle.GetComponent<Toggle>().isOn = true;
							}
							else
							{
								// impostalo a falso.
								toggle.GetComponent<Toggle>().isOn = false;
							}
						}
					}

					break;
				// Se il panel corrente è "PassengersAndCrewPanel",
				case "PassengersAndCrewPanel":
					// imposta un valore di default.
					if (elevgenEditorScenario.currentOtherPassengers == -1) elevgenEditorScenario.currentOtherPassengers = 1;
					// Analizza i toggle.
					for (int i = 0; i < 3; i++)
					{
						// Ottieni un toggle della lista.
						GameObject toggle = GameObject.Find("O" + i + "Toggle");
						if (toggle)
						{
							// Se l'indice corrisponde,
							if (i == elevgenEditorScenario.currentOtherPassengers)
							{
								// impostalo a vero.
								toggle.GetComponent<Toggle>().isOn = true;
							}
							else
							{
								// impostalo a falso.
								toggle.GetComponent<Toggle>().isOn = false;
							}
							// Se il toggle è quello della percentuale massima e le uscite usabili sono meno di tre,
							if (i == 2 && elevgenEditorScenario.usableExits < 3)
							{
								// The highest occupancy option is locked when fewer than three
								// exit groups remain after the subtractions made on
								// UserLocationPanel.
								toggle.GetComponent<Toggle>().interactable = false;
							}
							else
							{
								toggle.GetComponent<Toggle>().interactable = true;
							}
						}
					}

					// imposta un valore di default.
					if (elevgenEditorScenario.currentLuggage == -1) elevgenEditorScenario.currentLuggage = 0;
					// Analizza i toggle.
					for (int i = 0; i < 3; i++)
					{
						// Ottieni un toggle della lista.
						GameObject toggle = GameObject.Find("L" + i + "Toggle");
						if (toggle)
						{
							// Se l'indice corrisponde,
							if (i == elevgenEditorScenario.currentLuggage)
							{
								// impostalo a vero.
								toggle.GetComponent<Toggle>().isOn = true;
							}
							else
							{
								// impostalo a falso.
								toggle.GetComponent<Toggle>().isOn = false;
							}
							// Se il toggle è quello della percentuale massima e le uscite usabili sono meno di tre,
							if (i == 2 && elevgenEditorScenario.usableExits < 3)
							{
								// The same rule applies to the highest luggage option.
								toggle.GetComponent<Toggle>().interactable = false;
							}
							else
							{
								toggle.GetComponent<Toggle>().interactable = true;
							}
						}
					}

					// imposta un valore di default.
					if (elevgenEditorScenario.currentCrew == -1) elevgenEditorScenario.currentCrew = 2;
					// Analizza i toggle.
					for (int i = 0; i < 3; i++)
					{
						// Ottieni un toggle della lista.
						GameObject toggle = GameObject.Find("C" + i + "Toggle");
						if (toggle)
						{
							// Se l'indice corrisponde,
							if (i == elevgenEditorScenario.currentCrew)
							{
								// impostalo a vero.
								toggle.GetComponent<Toggle>().isOn = true;
							}
							else
							{
								// impostalo a falso.
								toggle.GetComponent<Toggle>().isOn = false;
							}
						}
					}
					break;
			}
		}
	}

	/// <summary>
	/// Counts the usable emergency exits into usableExits: head, each wing with its engine, and the tail.
	/// </summary>
	private void CountUsableExits()
	{
		elevgenEditorScenario.usableExits = 0;
		if (!elevgenEditorScenario.dHead && !elevgenEditorScenario.fHead)
		{
			elevgenEditorScenario.usableExits += 1;
		}
		if (!elevgenEditorScenario.dLeftWing && !elevgenEditorScenario.fLeftEngine)
		{
			elevgenEditorScenario.usableExits += 1;
		}
		if (!elevgenEditorScenario.dRightWing && !elevgenEditorScenario.fRightEngine)
		{
			elevgenEditorScenario.usableExits += 1;
		}
		// This test differs in shape from the three above. It adds one unless the tail
		// is on fire and not damaged, so a damaged tail still counts as usable.
		if (elevgenEditorScenario.dTail || !elevgenEditorScenario.fTail)
		{
			elevgenEditorScenario.usableExits += 1;
		}
	}

	/// <summary>
	/// Avvia l'esecuzione della simulazione.
	/// </summary>
	public void StartSimulation()
	{
		// The wait inside lets the button press finish before the loading panel replaces the
		// current one.
		StartCoroutine(FadeAndLoad());
	}

	private IEnumerator FadeAndLoad()
	{
		// Aspetta.
		yield return new WaitForSeconds(0.3f);
		// Passa al panel.
		ShowMenu(loadingMenu);
		// The loading panel fades in faster than the editor did at start (0.5 seconds against
		// 2.5).
		FadeInOut.instance.FadeIn(0.5f);
		// Avvia la scena.
		AsyncOperation ao = SceneManager.LoadSceneAsync("AirbusA320");
		// With activation held back, Unity stops loading progress at 0.9 and isDone stays false
		// until activation is allowed. That is why the check is 0.9 rather than 1.
		ao.allowSceneActivation = false;
		while (!ao.isDone)
		{
			if (ao.progress >= 0.9f)
			{
				// Impedisci lo spostamento finché l'utente non conferma.
				canLoadScene = false;
				// Rimuovi il testo.
				loadingMenu.GetComponent<RectTransform>().Find("LoadingText").gameObject.SetActive(false);
				GameObject touchToStartButton = loadingMenu.GetComponent<RectTransform>().Find("TouchToStartButton").gameObject;
				// Finché non posso spostarmi.
				while (!canLoadScene)
				{
					// Fai lampeggiare il pulsante per spostarmi.
					touchToStartButton.SetActive(!touchToStartButton.activeSelf);
					// Aspetta.
					yield return new WaitForSeconds(0.5f);
				}
				// Dissolvi.
				FadeInOut.instance.FadeOut(0.3f);
				// Attendi.
				yield return new WaitForSeconds(0.3f);
				// Sposta su altra scena.
				ao.allowSceneActivation = true;
				// Esci.
				yield break;
			}
			else
			{
				yield return null;
			}
		}
	}

	public void ContinueToScene()
	{
		// Permetti spostamento.
		canLoadScene = true;
	}

	/// <summary>
	/// Cambia toggle tra i luoghi.
	/// </summary>
	/// <param name="isOn"></param>
	public void ChangePlaceToggle(bool isOn)
	{
		// Se il toggle è corrente e se è attivo,
		if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
		{
			// Off events are ignored. When one toggle in a group switches off, the newly selected
			// one sends its own on event.
			if (isOn)
			{
				// Rimuovi caratteri indesiderati.
				string requestedComponent = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1); ;
				// This reverses the naming used when the panel opens. "PAirportRunwayToggle" loses
				// "Toggle", then Substring(1) drops the one-letter prefix, leaving "AirportRunway"
				// to parse. A name that is not an enum value makes Enum.Parse throw.
				elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenPlace = (Schemas.PlaceType) System.Enum.Parse(typeof(Schemas.PlaceType), requestedComponent);
			}
		}
	}

	/// <summary>
	/// Permette di attivare o disattivare le toggle di richiesta malfunzionamento dei componenti.
	/// </summary>
	public void ChangeDamageToggle(bool isOn)
	{
		// Se il toggle è corrente e se è attivo,
		if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
		{
			// Rimuovi caratteri indesiderati.
			string requestedComponent = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1);

			// Handlers act only when the selected object carries a Toggle. isOn changes made in
			// code while another object is selected therefore do not write back through here.
			for (int i = 0; i < elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet.Length; i++)
			{
				// Ottieni il componente corrente.
				Schemas.ElevgenAircraftComponentType currentElevgenComponent = elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenAircraftComponent;
				// Se il componente corrente corrisponde con quello della richiesta,
				if (currentElevgenComponent.ToString() == requestedComponent) {
					// aggiungi il malfunzionamento.
					elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenIsBroken = isOn;
					// Imposta il cambiamento.
					switch (elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenAircraftComponent)
					{
						case Schemas.ElevgenAircraftComponentType.Head:
							// Only Head, LeftWing, RightWing and Tail can be damaged in the
							// editor's flags. Damage toggles for other components change only the
							// scenario entry.
							elevgenEditorScenario.dHead = isOn;
							break;
						case Schemas.ElevgenAircraftComponentType.LeftWing:
							elevgenEditorScenario.dLeftWing = isOn;
							break;
						case Schemas.ElevgenAircraftComponentType.RightWing:
							elevgenEditorScenario.dRightWing = isOn;
							break;
						case Schemas.ElevgenAircraftComponentType.Tail:
							elevgenEditorScenario.dTail = isOn;
							break;
					}
					// Aggiorna i toggle abilitati.
					UpdateEnabledComponentToggles();
				}
			}
		}
	}

	/// <summary>
	/// Permette di attivare o disattivare le toggle di richiesta fiamme dei componenti.
	/// </summary>
	public void ChangeComponentFireToggle(bool isOn)
	{
		// Se il toggle è corrente e se è attivo,
		if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
		{
			// Rimuovi caratteri indesiderati.
			string requestedComponent = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1);

			for (int i = 0; i < elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet.Length; i++)
			{
				// Ottieni il componente corrente.
				Schemas.ElevgenAircraftComponentType currentElevgenComponent = elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenAircraftComponent;
				// Se il componente corrente corrisponde con quello della richiesta,
				if (currentElevgenComponent.ToString() == requestedComponent)
				{
					// aggiungi il malfunzionamento.
					elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenIsOnFire = isOn;
					// Imposta il cambiamento nello scenario.
					switch (elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenAircraftComponent)
					{
						case Schemas.ElevgenAircraftComponentType.Head:
							// The fire flags cover Head, the two engines and Tail. Wings
							// themselves have no fire flag.
							elevgenEditorScenario.fHead = isOn;
							break;
						case Schemas.ElevgenAircraftComponentType.LeftEngine:
							elevgenEditorScenario.fLeftEngine = isOn;
							break;
						case Schemas.ElevgenAircraftComponentType.RightEngine:
							elevgenEditorScenario.fRightEngine = isOn;
							break;
						case Schemas.ElevgenAircraftComponentType.Tail:
							elevgenEditorScenario.fTail = isOn;
							break;
					}
					// Aggiorna i toggle abilitati.
					UpdateEnabledComponentToggles();
				}
			}
		}
	}

	/// <summary>
	/// Aggiorna i toggle abilitati.
	/// </summary>
	private void UpdateEnabledComponentToggles()
	{
		// Se il luogo è il fiume, è consentito un solo componente.
		if (elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenPlace == Schemas.PlaceType.River)
		{
            // Se la testa è scelta,
            if (elevgenEditorScenario.dHead || elevgenEditorScenario.fHead)
            {
                // disabilita i toggle delle ali e della coda.
				dTailT.interactable = fTailT.interactable = dLeftWingT.interactable = fLeftEngineT.interactable = dRightWingT.interactable = fRightEngineT.interactable = false;
            }
			// Se la coda è scelta,
			if (elevgenEditorScenario.dTail || elevgenEditorScenario.fTail)
			{
                // disabilita i toggle delle ali e della testa.
                dHeadT.interactable = fHeadT.interactable = dLeftWingT.interactable = fLeftEngineT.interactable = dRightWingT.interactable = fRightEngineT.interactable = false;
            }
			// Se l'ala sinistra è scelta,
			if (elevgenEditorScenario.dLeftWing || elevgenEditorScenario.fLeftEngine)
			{
                // disabilita i toggle della testa, della coda e dell'ala destra.
                dHeadT.interactable = fHeadT.interactable = dTailT.interactable = fTailT.interactable = dRightWingT.interactable = fRightEngineT.interactable = false;
            }
			// Se l'ala destra è scelta,
			if (elevgenEditorScenario.dRightWing || elevgenEditorScenario.fRightEngine)
			{
                // disabilita i toggle della testa, della coda e dell'ala sinistra.
                dHeadT.interactable = fHeadT.interactable = dTailT.interactable = fTailT.interactable = dLeftWingT.interactable = fLeftEngineT.interactable = false;
            }
			// Se nessun toggle è stato attivato,
			if (!elevgenEditorScenario.dHead && !elevgenEditorScenario.fHead && !elevgenEditorScenario.dTail && !elevgenEditorScenario.fTail && !elevgenEditorScenario.dLeftWing && !elevgenEditorScenario.fLeftEngine && !elevgenEditorScenario.dRightWing && !elevgenEditorScenario.fRightEngine)
			{
				// abilita tutti i toggle.
				dHeadT.interactable = fHeadT.interactable = dTailT.interactable = fTailT.interactable = dLeftWingT.interactable = fLeftEngineT.interactable = dRightWingT.interactable = fRightEngineT.interactable = true;
			}
		}
		else
		{
			// Se la testa è danneggiata,
			if (elevgenEditorScenario.dHead || elevgenEditorScenario.fHead)
			{
				// disabilita i toggle relativi alla coda.
				dTailT.interactable = fTailT.interactable = false;
				// Se anche l'ala sinistra è danneggiata,
				if (elevgenEditorScenario.dLeftWing || elevgenEditorScenario.fLeftEngine)
				{
					// disabilita la destra.
					dRightWingT.interactable = fRightEngineT.interactable = false;
				}
				else
				{
					// abilita la destra.
					dRightWingT.interactable = fRightEngineT.interactable = true;
				}
				// Se anche l'ala destra è danneggiata,
				if (elevgenEditorScenario.dRightWing || elevgenEditorScenario.fRightEngine)
				{
					// disabilita la sinistra.
					dLeftWingT.interactable = fLeftEngineT.interactable = false;
				}
				else
				{
					// abilita la sinistra.
					dLeftWingT.interactable = fLeftEngineT.interactable = true;
				}
			}
			else
			{
				// Se almeno un'ala è libera,
				if ((!elevgenEditorScenario.dLeftWing && !elevgenEditorScenario.fLeftEngine) || (!elevgenEditorScenario.dRightWing && !elevgenEditorScenario.fRightEngine))
				{
					// abilita la coda.
					dTailT.interactable = fTailT.interactable = true;
				}
				// Se la coda è libera,
				if (!elevgenEditorScenario.dTail && !elevgenEditorScenario.fTail)
				{
					// abilita i toggle sulle ali.
					dLeftWingT.interactable = fLeftEngineT.interactable = dRightWingT.interactable = fRightEngineT.interactable = true;
				}
			}
			// Se la coda è danneggiata,
			if (elevgenEditorScenario.dTail || elevgenEditorScenario.fTail)
			{
				// disabilita i toggle sulla testa.
				dHeadT.interactable = fHeadT.interactable = false;
				// Se anche l'ala sinistra è danneggiata,
				if (elevgenEditorScenario.dLeftWing || elevgenEditorScenario.fLeftEngine)
				{
					// disabilita la destra.
					dRightWingT.interactable = fRightEngineT.interactable = false;
				}
				else
				{
					// abilita la destra.
					dRightWingT.interactable = fRightEngineT.interactable = true;
				}
				// Se anche l'ala destra è danneggiata,
				if (elevgenEditorScenario.dRightWing || elevgenEditorScenario.fRightEngine)
				{
					// disabilita la sinistra.
					dLeftWingT.interactable = fLeftEngineT.interactable = false;
				}
				else
				{
					// abilita la sinistra.
					dLeftWingT.interactable = fLeftEngineT.interactable = true;
				}
			}
			else
			{
				// Se almeno un'ala è libera,
				if ((!elevgenEditorScenario.dLeftWing && !elevgenEditorScenario.fLeftEngine) || (!elevgenEditorScenario.dRightWing && !elevgenEditorScenario.fRightEngine))
				{
					// abilita tutti i toggle sulla testa.
					dHeadT.interactable = fHeadT.interactable = true;
				}
				// Se la testa è libera,
				if (!elevgenEditorScenario.dHead && !elevgenEditorScenario.fHead)
				{
					// abilita i toggle sulle ali.
					dLeftWingT.interactable = fLeftEngineT.interactable = dRightWingT.interactable = fRightEngineT.interactable = true;
				}
			}
			// Se l'ala sinistra è danneggiata,
			if (elevgenEditorScenario.dLeftWing || elevgenEditorScenario.fLeftEngine)
			{
				// e se anche l'ala destra è danneggiata,
				if (elevgenEditorScenario.dRightWing || elevgenEditorScenario.fRightEngine)
				{
					// disabilita la coda.
					dTailT.interactable = fTailT.interactable = false;
					// disabilita la testa.
					dHeadT.interactable = fHeadT.interactable = false;
				}
			}
		}
	}

	/// <summary>
	/// Cambia toggle della dinamica dei fumi e dei fuochi.
	/// </summary>
	/// <param name="isOn"></param>
	public void ChangeFireSmokeDynamicsToggle(bool isOn)
	{
		// Se il toggle è corrente e se è attivo,
		if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
		{
			// Dynamics names are stored without the "S" prefix and "Toggle" suffix. This is the
			// same form the DangerPanel list compares against.
			if (isOn)
			{
				// Rimuovi caratteri indesiderati.
				string requestedComponent = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1);
				// Imposta il cambiamento.
				elevgenEditorScenario.currentFireAndSmokeDynamics = requestedComponent;
			}
		}
	}

	/// <summary>
	/// Cambia toggle del luogo di utenza.
	/// </summary>
	/// <param name="isOn"></param>
	public void ChangeMapPlaceToggle(bool isOn)
	{
		// Se il toggle è corrente e se è attivo,
		if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
		{
			if (isOn)
			{
				// Rimuovi caratteri indesiderati.
				string requestedComponent = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1);
				// Imposta il cambiamento.
				elevgenEditorScenario.currentMapPlace = int.Parse(requestedComponent);
			}
		}
	}

	/// <summary>
	/// Cambia toggle sulla percentuale di occupazione delle altre (diverse dall'utente) posizioni di emergenza.
	/// </summary>
	/// <param name="isOn"></param>
	public void ChangeOtherPassengersToggle(bool isOn)
	{
		// Se il toggle è corrente e se è attivo,
		if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
		{
			if (isOn)
			{
				// Rimuovi caratteri indesiderati.
				string index = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1);
				// Imposta il cambiamento.
				elevgenEditorScenario.currentOtherPassengers = int.Parse(index);
			}
		}
	}

	/// <summary>
	/// Cambia toggle sulla percentuale di passeggeri che prendono il bagaglio.
	/// </summary>
	/// <param name="isOn"></param>
	public void ChangeLuggageToggle(bool isOn)
	{
		// Se il toggle è corrente e se è attivo,
		if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
		{
			if (isOn)
			{
				// Rimuovi caratteri indesiderati.
				string index = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1);
				// Imposta il cambiamento.
				elevgenEditorScenario.currentLuggage = int.Parse(index);
			}
		}
	}

	/// <summary>
	/// Cambia toggle sulla percentuale di equipaggio ferito.
	/// </summary>
	/// <param name="isOn"></param>
	public void ChangeCrewToggle(bool isOn)
	{
		// Se il toggle è corrente e se è attivo,
		if (EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>())
		{
			if (isOn)
			{
				// Rimuovi caratteri indesiderati.
				string index = EventSystem.current.currentSelectedGameObject.name.Replace("Toggle", string.Empty).Substring(1);
				// Imposta il cambiamento.
				elevgenEditorScenario.currentCrew = int.Parse(index);
			}
		}
	}

	/// <summary>
	/// Runs for the panel being left, from both Next and Back, before the new panel opens. Only
	/// DangerPanel and PassengersAndCrewPanel write into the scenario; every other panel name
	/// matches no case and nothing is saved.
	/// </summary>
	private void SaveCurrentMenuData()
	{
		switch (currentMenu.name)
		{
			// Se il mobile menu corrente è "DangerPanel",
			case "DangerPanel":
				// Se il luogo è il fiume,
				if (elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenPlace == Schemas.PlaceType.River)
				{
					// abilita la dinamica.
					elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified = true;
					// The water dynamic is written only on the river. Elsewhere the Specified flag
					// is cleared and the time value is left as it is.
					elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevel = 90;
				}
				else
				{
					// disabilita la dinamica.
					elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified = false;
				}
				// Imposta il cambiamento.
				Schemas.ElevgenAircraftDamageType noHead = null;
				for (int i = 0; i < elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet.Length; i++)
				{
					// The loop keeps the last entry for Head, and the value stays null if the set
					// has none. The null check below relies on this.
					if (elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i].ElevgenAircraftComponent == Schemas.ElevgenAircraftComponentType.Head) noHead = elevgenEditorScenario.currentElevgenScenario.ElevgenAircraftDamageSet[i];
				}
				// Imposta il pericolo.
				switch (elevgenEditorScenario.currentFireAndSmokeDynamics) {
					case "FireAndSmokeFromHeadToTail":
						// Se c'è il fuoco (e nel mettere spunta sul pericolo lo richiedo solo se non ho selezionato la rottura) sulla prua,
						if (noHead != null && noHead.ElevgenIsOnFire && !noHead.ElevgenIsBroken)
						{
							// dammi tanto fumo dalla prua alla coda.
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new Schemas.ElevgenDangerDynamicsType[1];
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new Schemas.ElevgenDangerDynamicsType();
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Pre = 80;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Pre = 100;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Post = 0;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Post = 100;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenTimeFromPreToPost = 90;

							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new Schemas.ElevgenDangerDynamicsType[1];
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new Schemas.ElevgenDangerDynamicsType();
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Pre = 70;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre = 100;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Post = 0;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Post = 100;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost = 60;
						}
						else
						{
							// Altrimenti, dammi fuoco e fumo ridotti dalla prua alla coda.
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new Schemas.ElevgenDangerDynamicsType[1];
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new Schemas.ElevgenDangerDynamicsType();
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Pre = 90;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Pre = 100;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Post = 0;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Post = 100;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenTimeFromPreToPost = 90;

							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new Schemas.ElevgenDangerDynamicsType[1];
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new Schemas.ElevgenDangerDynamicsType();
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Pre = 80;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre = 100;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Post = 0;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Post = 100;
							elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost = 60;
						}
						break;
					case "FireAndSmokeFromTailToHead":
						// dammi tanto fumo dalla coda alla prua.
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new Schemas.ElevgenDangerDynamicsType[1];
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new Schemas.ElevgenDangerDynamicsType();
						// Each source spreads from its Pre range to its Post range, always ending
						// at 0–100, over TimeFromPreToPost. Here fire grows from 0–10 to 0–100
						// over 90.
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Pre = 0;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Pre = 10;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Post = 0;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Post = 100;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenTimeFromPreToPost = 90;

						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new Schemas.ElevgenDangerDynamicsType[1];
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new Schemas.ElevgenDangerDynamicsType();
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Pre = 0;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre = 20;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Post = 0;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Post = 100;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost = 60;
						break;
					case "FireAndSmokeFromWingsToHeadAndTail":
						// dammi tanto fumo dalle ali alla prua e alla coda.
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource = new Schemas.ElevgenDangerDynamicsType[1];
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0] = new Schemas.ElevgenDangerDynamicsType();
						// Wing fire starts mid-range (fire at 55–65, smoke at 45–75) and spreads
						// both ways to 0–100. Fire takes 120 and smoke 75.
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Pre = 55;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Pre = 65;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange1Post = 0;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenRange2Post = 100;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource[0].ElevgenTimeFromPreToPost = 120;

						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new Schemas.ElevgenDangerDynamicsType[1];
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new Schemas.ElevgenDangerDynamicsType();
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Pre = 45;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre = 75;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Post = 0;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Post = 100;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost = 75;
						break;
					case "SmokeFromHeadToTail":
						// dammi normale fumo dalla prua alla coda.
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new Schemas.ElevgenDangerDynamicsType[1];
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new Schemas.ElevgenDangerDynamicsType();
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Pre = 90;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre = 100;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Post = 0;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Post = 100;
						// On the river the smoke takes 90 to spread, the same as the water time
						// set above. Elsewhere it takes 60.
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost = elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenPlace == Schemas.PlaceType.River ? 90 : 60;
						break;
					case "SmokeFromTailToHead":
						// dammi normale fumo dalla coda alla prua.
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = new Schemas.ElevgenDangerDynamicsType[1];
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0] = new Schemas.ElevgenDangerDynamicsType();
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Pre = 0;
						// Tail-origin smoke starts at 0–15, the low end of the same 0–100 scale on
						// which head-origin smoke starts at 90–100.
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Pre = 15;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange1Post = 0;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenRange2Post = 100;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource[0].ElevgenTimeFromPreToPost = elevgenEditorScenario.currentElevgenScenario.ElevgenInitialData.ElevgenPlace == Schemas.PlaceType.River ? 90 : 60;
						break;
					case "None":
						// nessun fuoco e nessun fumo.
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenFireSource = null;
						elevgenEditorScenario.currentElevgenScenario.ElevgenDanger.ElevgenSmokeSource = null;
						break;
                }
                // The passengers and crew values are written only when this panel is left. The
                // Next from it starts the simulation through ShowMenu(loadingMenu), which triggers
                // this save.
                break;
            // Se il mobile menu corrente è "PassengersAndCrewPanel",
            case "PassengersAndCrewPanel":
                // casi speciali.
                switch (elevgenEditorScenario.currentMapPlace)
                {
                    // Se il luogo è la testa - parte anteriore,
                    case 0:
                        // fai in modo che la testa sia piena al 72-92%.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage = Utils.MyRandomFloat(72f, 92f, "Riga utente");
                        break;
                    // Se il luogo è la testa - corridoio,
                    case 1:
                        // fai in modo che il corridoio nella testa sia pieno al 61%-70%.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage = Utils.MyRandomFloat(61f, 70f, "Riga utente");
                        break;
                    // Se il luogo è la fusoliera centrale - corridoio,
                    case 2:
                        // fai in modo che il centro del corridoio della fusoliera centrale sia pieno al 55.2-60%.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage = Utils.MyRandomFloat(55.2f, 60f, "Riga utente");
                        break;
                    // Se il luogo è la coda - parte posteriore,
                    case 3:
                        // fai in modo che la coda sia piena al 44-54%.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage = Utils.MyRandomFloat(44f, 54f, "Riga utente");
                        break;
                    // Se il luogo è la coda - corridoio,
                    case 4:
                        // fai in modo che il corridoio nella coda sia pieno al 31-42%.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage = Utils.MyRandomFloat(31f, 42f, "Riga utente");
                        break;
                    // Se il luogo è la coda - pre-uscita d'emergenza,
                    case 5:
                        // fai in modo che prima dell'uscita d'emergenza posteriore la fila sia piena al 10-30%.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatLengthPercentage = Utils.MyRandomFloat(10f, 30f, "Riga utente");
                        break;
                }
                // The column position is drawn over the full 0–100 range whatever area was chosen.
                elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenUserSeatWidthPercentage = Utils.MyRandomFloat(0, 100, "Colonna utente");

                // Index 0 gives 10%, 1 gives 20% (the default), and 2 gives 50% occupied seats. An
                // index of -1 or anything above 2 leaves the previous value.
                switch (elevgenEditorScenario.currentOtherPassengers)
                {
                    // Nessuno - disabilitato.
                    case 0:
                        // Proponi il 10% di riempimento dell'area dell'utente.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage = 10;
                        break;
                    // Un pò - medio.
                    case 1:
                        // Proponi il 20% di riempimento dell'area dell'utente.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage = 20;
                        break;
                    // Massimo - fortemente.
                    case 2:
                        // Proponi il 50% di riempimento dell'area dell'utente.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenOccupiedSeatsPercentage = 50;
                        break;
                }

                // Luggage indexes 0, 1 and 2 give 0%, 10% and 30% of passengers taking luggage.
                // The default is 0.
                switch (elevgenEditorScenario.currentLuggage)
                {
                    // Assegna la percentuale di passeggeri che prendono il bagaglio.
                    case 0:
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage = 0;
                        break;
                    case 1:
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage = 10;
                        break;
                    case 2:
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage = 30;
                        break;
                }

                // The no-error share is the complement of the luggage share. Example: luggage
                // index 2 gives 30, so 100 - 30 = 70.
                elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenNoErrorPercentage = 100 - elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenTakeLuggagePercentage;

                switch (elevgenEditorScenario.currentCrew)
                {
                    // Assegna la percentuale di equipaggio ferito.
                    case 0:
                        // The crew index is inverted: 0 means 100% injured, 1 means 50%, and 2
                        // means 0%. The default 2 therefore means an uninjured crew.
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage = 100;
                        break;
                    case 1:
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage = 50;
                        break;
                    case 2:
                        elevgenEditorScenario.currentElevgenScenario.ElevgenPassengersAndCrew.ElevgenInjuredCrewPercentage = 0;
                        break;
                }

                break;
        }
	}
}
