/*
 * Wraps a fixed Vector3 as a MelmevelPosition; it can be built from a vector, from three floats,
 * or from a schema type whose X, Y and Z are cast to float.
 */
using UnityEngine;

public class CoordinatePosition : MelmevelPosition {

	private Vector3 coordinates;
	public CoordinatePosition(Vector3 coordinates) {
		this.coordinates = coordinates;
	}
	public CoordinatePosition(float x, float y, float z) {
		this.coordinates = new Vector3(x, y, z) ;
	}

	public CoordinatePosition(Schemas.CoordinatePositionType coordinatePositionType) {
		this.coordinates = new Vector3((float) coordinatePositionType.X, (float) coordinatePositionType.Y, (float) coordinatePositionType.Z);
	}

	override public Vector3 GetCoordinates() {
		return coordinates;
	}

}
