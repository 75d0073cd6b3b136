/*
 * Tracks whether the user's passenger is inside this raft seat's trigger; once Slide locks the
 * seat, its collider is solid and the flag stops changing.
 */
using UnityEngine;

[System.Serializable]
public class RaftSeat : MonoBehaviour
{
    public GameObject myGameObject;
    public int row;
    public Schemas.SeatColumnType column;
    public bool free;
    public bool occupiedByUser;

    void OnTriggerEnter(Collider other)
    {
        if (GetComponent<Collider>().isTrigger && other.GetComponent<UserPassenger>())
            occupiedByUser = true;
    }

    void OnTriggerExit(Collider other)
    {
        if (GetComponent<Collider>().isTrigger && other.GetComponent<UserPassenger>())
            occupiedByUser = false;
    }
}
