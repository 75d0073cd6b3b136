/*
 * Plain serializable record of one seat's object, row, column and side; the constructor always
 * marks a new seat free.
 */
using UnityEngine;

[System.Serializable]
public class Seat
{
    public GameObject gameObject;
    public int row;
    public Schemas.SeatColumnType column;
    public bool free;
    public Schemas.SideType side;

    public Seat(GameObject gameObject, int row, Schemas.SeatColumnType column, Schemas.SideType side)
    {
        this.gameObject = gameObject;
        this.row = row;
        this.column = column;
        free = true;
        this.side = side;
    }
}
