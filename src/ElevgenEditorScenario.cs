using UnityEngine;

/// <summary>
/// The scenario being built in the level editor, with the editor's own choices. It lives on the
/// prefab "Prefabs/ElevgenEditorScenario" and survives the scene changes, so that the simulation
/// (scene AirbusA320) can play it and the editor can open it again; the menu destroys it.
/// </summary>
public class ElevgenEditorScenario : MonoBehaviour {

	/// <summary>
	/// The scenario being built.
	/// </summary>
	public Schemas.ElevgenScenarioType currentElevgenScenario;

	/// <summary>
	/// Damaged head, left wing, right wing and tail, as ticked in the editor.
	/// </summary>
	public bool dHead, dLeftWing, dRightWing, dTail;

	/// <summary>
	/// Head, left engine, right engine and tail on fire, as ticked in the editor.
	/// </summary>
	public bool fHead, fLeftEngine, fRightEngine, fTail;

	/// <summary>
	/// The chosen fire and smoke dynamics (the toggle name without prefix and suffix); empty while
	/// none is chosen.
	/// </summary>
	public string currentFireAndSmokeDynamics = string.Empty;

	/// <summary>
	/// The chosen area of the user's seat (the index of its toggle); -1 while none is chosen.
	/// </summary>
	public int currentMapPlace = -1;

	/// <summary>
	/// The chosen option for the other passengers (0, 1, 2: 10, 20, 50% of the seats taken); -1
	/// while none is chosen.
	/// </summary>
	public int currentOtherPassengers = -1;

	/// <summary>
	/// The chosen option for luggage (0, 1, 2: 0, 10, 30% of the passengers take it); -1 while
	/// none is chosen.
	/// </summary>
	public int currentLuggage = -1;

	/// <summary>
	/// The chosen option for the crew (0, 1, 2: 100, 50, 0% injured); -1 while none is chosen.
	/// </summary>
	public int currentCrew = -1;

	/// <summary>
	/// How many exit groups are still usable with the chosen damages and dangers.
	/// </summary>
	public int usableExits;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
}
