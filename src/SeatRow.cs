/*
 * Describes one seat row: its number, class, distance from the previous row and three seat arrays
 * sized by the constructor, whose entries start null until callers fill them.
 */
using UnityEngine;

[System.Serializable]
public class SeatRow {

    public int rowNumber;
    public Schemas.SeatClassType seatClass;
    public Seat[] leftSeats;
    public Seat[] centralSeats;
    public Seat[] rightSeats;
    public float distanceFromPrevious;

    public SeatRow(int rowNumber, Schemas.SeatClassType seatClass, int leftSeatsCount, int centralSeatsCount, int rightSeatsCount, float distanceFromPrevious)
    {
        this.rowNumber = rowNumber;
        this.seatClass = seatClass;
        leftSeats = new Seat[leftSeatsCount];
        centralSeats = new Seat[centralSeatsCount];
        rightSeats = new Seat[rightSeatsCount];
        this.distanceFromPrevious = distanceFromPrevious;
    }
}
