using UnityEngine;

/** This represents places on which passengers can jumpOnTopOf, so that they are on top of the door and can open it by
	please the hand on it.
	For instance, chairs, trays etc.
	
*/
public class JumpPlace : MonoBehaviour {
    /** If true this exit usable. */
    public bool free;

    /** If true this exit is on the wings of the airplane. */
    bool isOnWings;

    public GameObject jumpPlaceGameObject;

    // Use this for initialization
    void Start () {
        free = true;
        // Objects with "Overwing" in their name count as wing exits. Any other object must carry a
        // Door component on the same GameObject, or this lookup fails.
        if (this.name.Contains("Overwing"))
        {
            isOnWings = true;
        }
        else
        {
            isOnWings = this.GetComponent<Door>().isOnWings;
        }
    }
}
