/*
 * Drops the luggage a passenger holds in the right hand. On the first frame hasLuggage is set, it
 * spawns a copy of the hand-attached luggage at the same pose, enables its collider, gives it a
 * gravity rigidbody so it falls, hides the hand copy and clears the flag. The next frame finds the
 * flag false and marks the behavior completed.
 */
using UnityEngine;

public class DropLuggageBehavior : MelmevelBehavior {
    private Passenger myPassenger;
    private GameObject luggage;

    void Start() {

        completed = false;

        myPassenger = GetComponent<Passenger>();

        luggage = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject;
    }

    void Update() {

        if (myPassenger.hasLuggage) {
            myPassenger.hasLuggage = false;

            GameObject newLuggage = Instantiate(luggage, luggage.transform.position, luggage.transform.rotation) as GameObject;
            // The copy has no parent, so its local scale is set to one explicitly.
            newLuggage.transform.localScale = new Vector3(1, 1, 1);
            newLuggage.GetComponent<Collider>().enabled = true;
            Rigidbody r = newLuggage.AddComponent<Rigidbody>();
            r.useGravity = true;

            luggage.SetActive(false);

        }
        else {
            completed = true;
        }


    }
}
