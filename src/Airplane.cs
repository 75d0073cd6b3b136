/*
 * Builds an in-memory seat map of one aircraft model from an XML definition in Resources. Each
 * seat is bound to a scene object found by name, and the world position of each exit is recorded.
 * Queries work over that map: the nearest usable exit, neighbours within a seat block, aisle-side
 * seats near a position or an overwing exit, and the seat where a passenger's luggage sits. Three
 * flag arrays parallel to seatRows record whether the left, central or right aisle beside each row
 * is free; LockAisleNearSeat and UnlockAisleNearSeat set them and IsAisleNearSeatFree reads them.
 * The queries rely on the constructor having found the definition, since they read seatRows or
 * aircraftDefinitionType.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
public class Airplane {

    /// <summary>
    /// One entry per seat row across all seat row sets, in definition order and with ascending row
    /// numbers within each set. A position in this array is not a row number, so lookups search
    /// rowNumber rather than indexing directly.
    /// </summary>
    public SeatRow[] seatRows;
    /// <summary>
    /// Builds the resource path of the definition, and in FindSeatUnderLuggage it selects the
    /// EmbraerERJ145 rule for left-side seats.
    /// </summary>
    private Schemas.AircraftModelType myModel;
    /// <summary>
    /// Occupancy flags for the aisle beside each row; true means free. They are indexed like
    /// seatRows, not by row number, so callers map a row number through FindSeatRowIndex first.
    /// </summary>
    private bool[] leftAisleFree;
    private bool[] centralAisleFree;
    private bool[] rightAisleFree;
    public Schemas.AircraftDefinitionType aircraftDefinitionType;
    /// <summary>
    /// Maps each exit name to a world position read once in the constructor. Vector3 is a value
    /// type, so a scene object that moves later keeps its old entry here.
    /// </summary>
    private Dictionary<string, Vector3> exitPositions;

    /// <summary>
    /// Loads the definition named after the model and sizes seatRows from the row ranges. It then
    /// fills each row's left, central and right blocks with Seat objects bound to scene objects by
    /// name, and finally records the exit positions.
    /// </summary>
    public Airplane(Schemas.AircraftModelType model) {

        myModel = model;

        // Resources.Load gives null for a missing asset, which leads to the else branch that logs
        // and returns early. In that case seatRows and the aisle flag arrays stay null.
        TextAsset textAsset = (TextAsset)Resources.Load("XML/AircraftDefinitions/" + myModel.ToString());
        if (textAsset) {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(Schemas.AircraftDefinitionType));
            using (StringReader textReader = new StringReader(textAsset.text)) {
                this.aircraftDefinitionType = (Schemas.AircraftDefinitionType)xmlSerializer.Deserialize(textReader);
            }
            // Row ranges are inclusive: a set from row 1 to row 10 adds 10 rows and a set from 12
            // to 20 adds 9, giving 19 entries.
            int numberOfSeatRows = 0;
            for (int j = 0; j < aircraftDefinitionType.SeatRowSets.Length; j++) {
                numberOfSeatRows += (aircraftDefinitionType.SeatRowSets[j].ToRow - aircraftDefinitionType.SeatRowSets[j].FromRow) + 1;
            }
            this.seatRows = new SeatRow[numberOfSeatRows];
            int rowIndex = 0;
            for (int j = 0; j < aircraftDefinitionType.SeatRowSets.Length; j++) {
                Schemas.SeatRowSetType currentSeatRowSet = aircraftDefinitionType.SeatRowSets[j];
                // Every row in a set gets the same block layout from the set's
                // SeatRowConfiguration. A null block gives that side zero seats.
                for (int i = currentSeatRowSet.FromRow; i <= currentSeatRowSet.ToRow; i++) {
                    int numberOfLeftSeats = 0;
                    int numberOfCentralSeats = 0;
                    int numberOfRightSeats = 0;
                    if (currentSeatRowSet.SeatRowConfiguration.LeftSeatBlock != null) {
                        numberOfLeftSeats = currentSeatRowSet.SeatRowConfiguration.LeftSeatBlock.Length;
                    }
                    if (currentSeatRowSet.SeatRowConfiguration.CentralSeatBlock != null) {
                        numberOfCentralSeats = currentSeatRowSet.SeatRowConfiguration.CentralSeatBlock.Length;
                    }
                    if (currentSeatRowSet.SeatRowConfiguration.RightSeatBlock != null) {
                        numberOfRightSeats = currentSeatRowSet.SeatRowConfiguration.RightSeatBlock.Length;
                    }
                    // The loops below write into this SeatRow's leftSeats, centralSeats and
                    // rightSeats by index k, up to the block sizes passed here.
                    seatRows[rowIndex] = new SeatRow(i, currentSeatRowSet.SeatClass, numberOfLeftSeats, numberOfCentralSeats, numberOfRightSeats, 0f);
                    for (int k = 0; k < numberOfLeftSeats; k++) {
                        Schemas.SeatIdentifiersType currentSeatData = currentSeatRowSet.SeatRowConfiguration.LeftSeatBlock[k];
                        string currentSeatName = string.Empty;
                        // The scene object name is the placeholder prefix if one is given,
                        // otherwise the column enum's name. The row number is appended padded to
                        // two digits: column B in row 7 gives B07 and in row 12 gives B12, while
                        // rows of 100 or more get three digits.
                        if (currentSeatData.PlaceHolderPrefix != null) {
                            currentSeatName = currentSeatData.PlaceHolderPrefix;
                        } else {
                            Schemas.SeatColumnType seatColumn = currentSeatData.SeatColumn;
                            currentSeatName = seatColumn.ToString();
                        }
                        if (i < 10) {
                            currentSeatName += "0" + i;
                        } else {
                            currentSeatName += i;
                        }
                        // The Seat receives the XML column even when a placeholder prefix named
                        // the object, so column lookups such as FindSeat ignore the prefix.
                        seatRows[rowIndex].leftSeats[k] = new Seat(GameObject.Find(currentSeatName), i, currentSeatData.SeatColumn, Schemas.SideType.Left);
                    }
                    // Central and right blocks use the same naming rule; only the block written
                    // and the side passed to Seat differ.
                    for (int k = 0; k < numberOfCentralSeats; k++) {
                        Schemas.SeatIdentifiersType currentSeatData = currentSeatRowSet.SeatRowConfiguration.CentralSeatBlock[k];
                        string currentSeatName = string.Empty;
                        if (currentSeatData.PlaceHolderPrefix != null) {
                            currentSeatName = currentSeatData.PlaceHolderPrefix;
                        } else {
                            Schemas.SeatColumnType seatColumn = currentSeatData.SeatColumn;
                            currentSeatName = seatColumn.ToString();
                        }
                        if (i < 10) {
                            currentSeatName += "0" + i;
                        } else {
                            currentSeatName += i;
                        }
                        seatRows[rowIndex].centralSeats[k] = new Seat(GameObject.Find(currentSeatName), i, currentSeatData.SeatColumn, Schemas.SideType.Central);
                    }
                    for (int k = 0; k < numberOfRightSeats; k++) {
                        Schemas.SeatIdentifiersType currentSeatData = currentSeatRowSet.SeatRowConfiguration.RightSeatBlock[k];
                        string currentSeatName = string.Empty;
                        if (currentSeatData.PlaceHolderPrefix != null) {
                            currentSeatName = currentSeatData.PlaceHolderPrefix;
                        } else {
                            currentSeatName = currentSeatData.SeatColumn.ToString();
                        }
                        if (i < 10) {
                            currentSeatName += "0" + i;
                        } else {
                            currentSeatName += i;
                        }
                        seatRows[rowIndex].rightSeats[k] = new Seat(GameObject.Find(currentSeatName), i, currentSeatData.SeatColumn, Schemas.SideType.Right);
                    }
                    rowIndex++;
                }
            }

            // Each exit name must match a scene object, since Find's result is used directly.
            // Names must be unique across floor-level and overwing exits, because Dictionary.Add
            // throws on a repeated key.
            exitPositions = new Dictionary<string, Vector3>();
            if (aircraftDefinitionType.FloorLevelExits != null) {
                for (int i = 0; i < aircraftDefinitionType.FloorLevelExits.Length; i++) {
                    exitPositions.Add(aircraftDefinitionType.FloorLevelExits[i].Name, GameObject.Find(aircraftDefinitionType.FloorLevelExits[i].Name).GetComponent<Transform>().position);
                }
            }
            if (aircraftDefinitionType.OverwingExits != null) {
                for (int i = 0; i < aircraftDefinitionType.OverwingExits.Length; i++) {
                    exitPositions.Add(aircraftDefinitionType.OverwingExits[i].DoorName, GameObject.Find(aircraftDefinitionType.OverwingExits[i].DoorName).GetComponent<Transform>().position);
                }
            }
        } else {
            UnityEngine.Debug.Log("Missing aircraft definition for: " + myModel.ToString());
            return;
        }

        // Initialize aisle availability data to true
        leftAisleFree = new bool[seatRows.Length];
        for (int i = 0; i < leftAisleFree.Length; i++) {
            leftAisleFree[i] = true;
        }
        centralAisleFree = new bool[seatRows.Length];
        for (int i = 0; i < centralAisleFree.Length; i++) {
            centralAisleFree[i] = true;
        }
        rightAisleFree = new bool[seatRows.Length];
        for (int i = 0; i < rightAisleFree.Length; i++) {
            rightAisleFree[i] = true;
        }

    }

    /// <summary>
    /// Returns the name of the nearest exit not listed in unusableExits, measured with
    /// Utils.FloorDistance. The strict comparison keeps the first exit found on a tie. It returns
    /// an empty string when every exit is excluded, and unusableExits must not be null.
    /// </summary>
    public string FindClosestUsableExit(Vector3 position, List<string> unusableExits) {

        string result = string.Empty;
        float minDistance = float.MaxValue;
        float currentDistance;
        string currentExitName;
        Vector3 currentExitPosition;

        if (aircraftDefinitionType.FloorLevelExits != null) {
            for (int i = 0; i < aircraftDefinitionType.FloorLevelExits.Length; i++) {
                currentExitName = aircraftDefinitionType.FloorLevelExits[i].Name;
                // An exit is considered only if it also has an entry in exitPositions.
                if (!(unusableExits.Contains(currentExitName)) && exitPositions.TryGetValue(currentExitName, out currentExitPosition)) {
                    currentDistance = Utils.FloorDistance(position, currentExitPosition);
                    if (currentDistance < minDistance) {
                        minDistance = currentDistance;
                        result = currentExitName;
                    }
                }
            }
        }

        // Overwing exits are scanned after floor-level ones, so at equal distance a floor-level
        // exit is kept.
        if (aircraftDefinitionType.OverwingExits != null) {
            for (int i = 0; i < aircraftDefinitionType.OverwingExits.Length; i++) {
                currentExitName = aircraftDefinitionType.OverwingExits[i].DoorName;
                if (!(unusableExits.Contains(currentExitName)) && exitPositions.TryGetValue(currentExitName, out currentExitPosition)) {
                    currentDistance = Utils.FloorDistance(position, currentExitPosition);
                    if (currentDistance < minDistance) {
                        minDistance = currentDistance;
                        result = currentExitName;
                    }
                }
            }
        }

        return result;

    }

    /// <summary>
    /// Performs the same scan as FindClosestUsableExit but over all exits, returning the distance
    /// rather than the name. With no exits it returns float.MaxValue.
    /// </summary>
    public float DistanceFromClosestExit(Vector3 position) {
        float minDistance = float.MaxValue;
        float currentDistance;
        string currentExitName;
        Vector3 currentExitPosition;

        if (aircraftDefinitionType.FloorLevelExits != null) {
            for (int i = 0; i < aircraftDefinitionType.FloorLevelExits.Length; i++) {
                currentExitName = aircraftDefinitionType.FloorLevelExits[i].Name;
                if (exitPositions.TryGetValue(currentExitName, out currentExitPosition)) {
                    currentDistance = Utils.FloorDistance(position, currentExitPosition);
                    if (currentDistance < minDistance) {
                        minDistance = currentDistance;
                    }
                }
            }
        }

        if (aircraftDefinitionType.OverwingExits != null) {
            for (int i = 0; i < aircraftDefinitionType.OverwingExits.Length; i++) {
                currentExitName = aircraftDefinitionType.OverwingExits[i].DoorName;
                if (exitPositions.TryGetValue(currentExitName, out currentExitPosition)) {
                    currentDistance = Utils.FloorDistance(position, currentExitPosition);
                    if (currentDistance < minDistance) {
                        minDistance = currentDistance;
                    }
                }
            }
        }

        return minDistance;

    }

    /// <summary>
    /// Linear search by row number; returns null when no row has it.
    /// </summary>
    private SeatRow FindSeatRow(int rowNumber) {
        for (int i = 0; i < seatRows.Length; i++) {
            if (seatRows[i].rowNumber == rowNumber) {
                return seatRows[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the row's left, central and right blocks in that order and returns the first seat
    /// with the column. Returns null when the row or the column is absent.
    /// </summary>
    public Seat FindSeat(int row, Schemas.SeatColumnType column) {
        SeatRow currentRow = FindSeatRow(row);
        if (currentRow == null) {
            return null;
        }
        for (int i = 0; i < currentRow.leftSeats.Length; i++) {
            if (currentRow.leftSeats[i].column == column) {
                return currentRow.leftSeats[i];
            }
        }
        for (int i = 0; i < currentRow.centralSeats.Length; i++) {
            if (currentRow.centralSeats[i].column == column) {
                return currentRow.centralSeats[i];
            }
        }
        for (int i = 0; i < currentRow.rightSeats.Length; i++) {
            if (currentRow.rightSeats[i].column == column) {
                return currentRow.rightSeats[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the seat one index lower in the same block of the same row and never crosses into
    /// another block. Returns null at the block's first seat or when the column is not found. The
    /// seat's row must be in seatRows.
    /// </summary>
    public Seat GetSeatOnLeft(Seat seat) {

        SeatRow seatRow = FindSeatRow(seat.row);
        switch(seat.side) {
            case Schemas.SideType.Left:
                for (int i = 0; i < seatRow.leftSeats.Length; i++) {
                    // Because of the i > 0 test, a match at index 0 does not return; the loop runs
                    // out and null is returned.
                    if (seatRow.leftSeats[i].column == seat.column && i > 0) {
                        return seatRow.leftSeats[i - 1];
                    }
                }
                break;
            case Schemas.SideType.Central:
                for (int i = 0; i < seatRow.centralSeats.Length; i++) {
                    if (seatRow.centralSeats[i].column == seat.column && i > 0) {
                        return seatRow.centralSeats[i - 1];
                    }
                }
                break;
            case Schemas.SideType.Right:
                for (int i = 0; i < seatRow.rightSeats.Length; i++) {
                    if (seatRow.rightSeats[i].column == seat.column && i > 0) {
                        return seatRow.rightSeats[i - 1];
                    }
                }
                break;
        }
        
        return null;

    }

    /// <summary>
    /// Mirror of GetSeatOnLeft: returns the seat one index higher, or null at the block's last
    /// seat.
    /// </summary>
    public Seat GetSeatOnRight(Seat seat) {

        SeatRow seatRow = FindSeatRow(seat.row);
        switch (seat.side) {
            case Schemas.SideType.Left:
                for (int i = 0; i < seatRow.leftSeats.Length; i++) {
                    if (seatRow.leftSeats[i].column == seat.column && i < seatRow.leftSeats.Length - 1) {
                        return seatRow.leftSeats[i + 1];
                    }
                }
                break;
            case Schemas.SideType.Central:
                for (int i = 0; i < seatRow.centralSeats.Length; i++) {
                    if (seatRow.centralSeats[i].column == seat.column && i < seatRow.centralSeats.Length - 1) {
                        return seatRow.centralSeats[i + 1];
                    }
                }
                break;
            case Schemas.SideType.Right:
                for (int i = 0; i < seatRow.rightSeats.Length; i++) {
                    if (seatRow.rightSeats[i].column == seat.column && i < seatRow.rightSeats.Length - 1) {
                        return seatRow.rightSeats[i + 1];
                    }
                }
                break;
        }

        return null;

    }

    /// <summary>
    /// Only the first overwing exit named target is checked. Returns true when the seat is in that
    /// exit's row and on its side, and false when no overwing exit has the name.
    /// </summary>
    public bool IsSeatOnOverwingExitBlock(Seat seat, string target) {
        if (aircraftDefinitionType.OverwingExits != null) {
            for (int i = 0; i < aircraftDefinitionType.OverwingExits.Length; i++) {
                if (aircraftDefinitionType.OverwingExits[i].DoorName == target) {
                    return (seat.row == aircraftDefinitionType.OverwingExits[i].Row && seat.side == aircraftDefinitionType.OverwingExits[i].Side);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the aisle-end seat of the exit's row on the exit's side: the last left-block seat or
    /// the first right-block seat. Returns null when the name or row is not found or the exit side
    /// is Central.
    /// </summary>
    public Seat GetSeatOnAisleNearOverwingExit(string target) {
        if (aircraftDefinitionType.OverwingExits != null) {
            for (int i = 0; i < aircraftDefinitionType.OverwingExits.Length; i++) {
                if (aircraftDefinitionType.OverwingExits[i].DoorName == target) {
                    SeatRow seatRow = FindSeatRow(aircraftDefinitionType.OverwingExits[i].Row);
                    if (seatRow != null) {
                        switch (aircraftDefinitionType.OverwingExits[i].Side) {
                            case (Schemas.SideType.Left):
                                return seatRow.leftSeats[seatRow.leftSeats.Length - 1];
                            case (Schemas.SideType.Right):
                                return seatRow.rightSeats[0];
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Maps a row number to its position in seatRows, which is the index the aisle flag arrays use;
    /// returns -1 when absent.
    /// </summary>
    private int FindSeatRowIndex(int rowNumber) {
        for (int i = 0; i < seatRows.Length; i++) {
            if (seatRows[i].rowNumber == rowNumber) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Picks the aisle a seat opens onto. Side-block seats use the Left or Right aisle when the row
    /// has a central block, else the single Center aisle. A central seat in the first half of its
    /// block goes Left, otherwise Right. With 4 central seats, indexes 0 and 1 go Left and 2 and 3
    /// go Right; with 3, index 1 is below 1.5 and goes Left, index 2 goes Right.
    /// </summary>
    private Aisle.AislePosition GetNearbyAislePosition(Seat seat, int rowIndex) {
        switch (seat.side) {
            case Schemas.SideType.Left:
                if (seatRows[rowIndex].centralSeats.Length > 0) {
                    return Aisle.AislePosition.Left;
                } else {
                    return Aisle.AislePosition.Center;
                }
            case Schemas.SideType.Right:
                if (seatRows[rowIndex].centralSeats.Length > 0) {
                    return Aisle.AislePosition.Right;
                } else {
                    return Aisle.AislePosition.Center;
                }
            case Schemas.SideType.Central:
                for (int i = 0; i < seatRows[rowIndex].centralSeats.Length; i++) {
                    if (seatRows[rowIndex].centralSeats[i].column == seat.column) {
                        if (i < seatRows[rowIndex].centralSeats.Length / 2f) {
                            return Aisle.AislePosition.Left;
                        } else {
                            return Aisle.AislePosition.Right;
                        }
                    }
                }
                break;
        }
        // Reached when a central seat's column is not in its row's central block.
        return Aisle.AislePosition.FullWidth;
    }

    /// <summary>
    /// FullWidth maps to no flag array, so such a seat's aisle counts as free.
    /// </summary>
    public bool IsAisleNearSeatFree(Seat currentSeat) {

        int rowIndex = FindSeatRowIndex(currentSeat.row);
        switch (GetNearbyAislePosition(currentSeat, rowIndex)) {
            case Aisle.AislePosition.Left:
                return leftAisleFree[rowIndex];
            case Aisle.AislePosition.Center:
                return centralAisleFree[rowIndex];
            case Aisle.AislePosition.Right:
                return rightAisleFree[rowIndex];
        }

        return true;

    }

    /// <summary>
    /// Marks the aisle beside the seat's row as occupied; a FullWidth result changes nothing. Any
    /// seat of the same row that maps to the same aisle reads the same flag.
    /// </summary>
    public void LockAisleNearSeat(Seat currentSeat) {

        int rowIndex = FindSeatRowIndex(currentSeat.row);
        switch (GetNearbyAislePosition(currentSeat, rowIndex)) {
            case Aisle.AislePosition.Left:
                leftAisleFree[rowIndex] = false;
                break;
            case Aisle.AislePosition.Center:
                centralAisleFree[rowIndex] = false;
                break;
            case Aisle.AislePosition.Right:
                rightAisleFree[rowIndex] = false;
                break;
        }

    }

    /// <summary>
    /// Reverses LockAisleNearSeat. The flags hold no count, so a single unlock frees the aisle even
    /// after several locks.
    /// </summary>
    public void UnlockAisleNearSeat(Seat prevSeat) {

        int rowIndex = FindSeatRowIndex(prevSeat.row);
        switch (GetNearbyAislePosition(prevSeat, rowIndex)) {
            case Aisle.AislePosition.Left:
                leftAisleFree[rowIndex] = true;
                break;
            case Aisle.AislePosition.Center:
                centralAisleFree[rowIndex] = true;
                break;
            case Aisle.AislePosition.Right:
                rightAisleFree[rowIndex] = true;
                break;
        }

    }

    /// <summary>
    /// Finds the row whose aisle-edge seat, on the given side of the given aisle, is nearest along
    /// z only, and returns that seat. For Center the edges are the last left seat and the first
    /// right seat; for Left, the last left seat and the first central seat; for Right, the last
    /// central seat and the first right seat. Any side other than "Left" takes the right-hand edge;
    /// ties keep the earlier row, and FullWidth returns null.
    /// </summary>
    public Seat GetSeatOnAisleNearPositionAndOnSide(Vector3 personPosition, string side, Aisle.AislePosition aislePosition) {

        int minIndex = -1;
        float minDistance = float.MaxValue;

        switch (aislePosition) {
            case Aisle.AislePosition.Center:
                if (side == "Left") {
                    for (int i = 0; i < seatRows.Length; i++) {
                        if (seatRows[i].leftSeats != null && seatRows[i].leftSeats.Length > 0) {
                            Vector3 currentPosition = seatRows[i].leftSeats[seatRows[i].leftSeats.Length - 1].gameObject.transform.position;
                            float currentDistance = Mathf.Abs(currentPosition.z - personPosition.z);
                            if (currentDistance < minDistance) {
                                minDistance = currentDistance;
                                minIndex = i;
                            }
                        }
                    }
                    return seatRows[minIndex].leftSeats[seatRows[minIndex].leftSeats.Length - 1];
                } else {
                    for (int i = 0; i < seatRows.Length; i++) {
                        if (seatRows[i].rightSeats != null && seatRows[i].rightSeats.Length > 0) {
                            Vector3 currentPosition = seatRows[i].rightSeats[0].gameObject.transform.position;
                            float currentDistance = Mathf.Abs(currentPosition.z - personPosition.z);
                            if (currentDistance < minDistance) {
                                minDistance = currentDistance;
                                minIndex = i;
                            }
                        }
                    }
                    return seatRows[minIndex].rightSeats[0];
                }
            case Aisle.AislePosition.Left:
                if (side == "Left") {
                    for (int i = 0; i < seatRows.Length; i++) {
                        if (seatRows[i].leftSeats != null && seatRows[i].leftSeats.Length > 0) {
                            Vector3 currentPosition = seatRows[i].leftSeats[seatRows[i].leftSeats.Length - 1].gameObject.transform.position;
                            float currentDistance = Mathf.Abs(currentPosition.z - personPosition.z);
                            if (currentDistance < minDistance) {
                                minDistance = currentDistance;
                                minIndex = i;
                            }
                        }
                    }
                    return seatRows[minIndex].leftSeats[seatRows[minIndex].leftSeats.Length - 1];
                } else {
                    for (int i = 0; i < seatRows.Length; i++) {
                        if (seatRows[i].centralSeats != null && seatRows[i].centralSeats.Length > 0) {
                            Vector3 currentPosition = seatRows[i].centralSeats[0].gameObject.transform.position;
                            float currentDistance = Mathf.Abs(currentPosition.z - personPosition.z);
                            if (currentDistance < minDistance) {
                                minDistance = currentDistance;
                                minIndex = i;
                            }
                        }
                    }
                    return seatRows[minIndex].centralSeats[0];
                }
            case Aisle.AislePosition.Right:
                if (side == "Left") {
                    for (int i = 0; i < seatRows.Length; i++) {
                        if (seatRows[i].centralSeats != null && seatRows[i].centralSeats.Length > 0) {
                            Vector3 currentPosition = seatRows[i].centralSeats[seatRows[i].centralSeats.Length - 1].gameObject.transform.position;
                            float currentDistance = Mathf.Abs(currentPosition.z - personPosition.z);
                            if (currentDistance < minDistance) {
                                minDistance = currentDistance;
                                minIndex = i;
                            }
                        }
                    }
                    return seatRows[minIndex].centralSeats[seatRows[minIndex].centralSeats.Length - 1];
                } else {
                    for (int i = 0; i < seatRows.Length; i++) {
                        if (seatRows[i].rightSeats != null && seatRows[i].rightSeats.Length > 0) {
                            float currentDistance = Mathf.Abs(seatRows[i].rightSeats[0].gameObject.transform.position.z - personPosition.z);
                            if (currentDistance < minDistance) {
                                minDistance = currentDistance;
                                minIndex = i;
                            }
                        }
                    }
                    return seatRows[minIndex].rightSeats[0];
                }
            default:
                return null;
        }

    }

    /// <summary>
    /// True when both seats are in the same row and block. Central seats must also fall on the same
    /// half: in a 4-seat central block, indexes 0 and 1 match each other but not index 2.
    /// </summary>
    public bool IsSeatUnderLuggage(Seat nearSeat, Seat initialSeat) {
        return (nearSeat.row == initialSeat.row) && (nearSeat.side == initialSeat.side) && 
            ((nearSeat.side != Schemas.SideType.Central) || (IsSeatCloserToRight(nearSeat) == IsSeatCloserToRight(initialSeat)));
    }

    /// <summary>
    /// Both helpers reuse GetNearbyAislePosition, so for side-block seats the answer depends on
    /// whether the row has a central block.
    /// </summary>
    public bool IsSeatCloserToRight(Seat currentSeat) {
        int rowIndex = FindSeatRowIndex(currentSeat.row);
        return (GetNearbyAislePosition(currentSeat, rowIndex) == Aisle.AislePosition.Right);
    }

    public bool IsSeatCloserToLeft(Seat currentSeat) {
        int rowIndex = FindSeatRowIndex(currentSeat.row);
        return (GetNearbyAislePosition(currentSeat, rowIndex) == Aisle.AislePosition.Left);
    }

    /// <summary>
    /// Walks from the seat to the block end next to its aisle: left-block seats move to the highest
    /// index, right-block seats to index 0, and central seats toward the nearer aisle. On
    /// EmbraerERJ145, a left-side seat instead maps to column B of the same row, which is null if
    /// that row has no B seat.
    /// </summary>
    public Seat FindSeatUnderLuggage(Seat initialSeat) {
        Seat result = initialSeat;
        switch (result.side) {
            case Schemas.SideType.Left:
                if(myModel == Schemas.AircraftModelType.EmbraerERJ145) {
                    // no corridor in the middle
                    result = FindSeat(initialSeat.row, Schemas.SeatColumnType.B);
                } else {  // corridor in the middle, move to rightmost seat
                    Seat rightSeat = GetSeatOnRight(result);
                    while (rightSeat != null) {
                        result = rightSeat;
                        rightSeat = GetSeatOnRight(rightSeat);
                    }
                }
                break;
            case Schemas.SideType.Right: // left seat
                Seat leftSeat = GetSeatOnLeft(result);
                while (leftSeat != null) {
                    result = leftSeat;
                    leftSeat = GetSeatOnLeft(leftSeat);
                }
                break;
            case Schemas.SideType.Central:
                // which direction behind the central seat is free?
                if (IsSeatCloserToLeft(initialSeat)) {
                    Seat leftmostSeat = GetSeatOnLeft(result);
                    while (leftmostSeat != null) {
                        result = leftmostSeat;
                        leftmostSeat = GetSeatOnLeft(leftmostSeat);
                    }
                } else {
                    Seat rightmostSeat = GetSeatOnRight(result);
                    while (rightmostSeat != null) {
                        result = rightmostSeat;
                        rightmostSeat = GetSeatOnRight(rightmostSeat);
                    }
                }
                break;

        }
        return result;
    }

    /// <summary>
    /// Sums the sizes of all three blocks over every row.
    /// </summary>
    public int GetSeatNumber() {
        int result = 0;
        for (int i = 0; i < seatRows.Length; i++) {
            result += seatRows[i].centralSeats.Length + seatRows[i].leftSeats.Length + seatRows[i].rightSeats.Length;
        }
        return result;
    }

    /// <summary>
    /// Counts floor-level exits flagged as requiring a flight assistant; expects FloorLevelExits to
    /// be present.
    /// </summary>
    public int GetMandatoryFlightAssistantNumber() {
        int result = 0;
        for (int i = 0; i < aircraftDefinitionType.FloorLevelExits.Length; i++) {
            if (aircraftDefinitionType.FloorLevelExits[i].HasMandatoryFlightAssistant) {
                result += 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Seats are listed row by row, and within a row the left, central and right blocks follow in
    /// index order.
    /// </summary>
    public List<Seat> GetAllSeats() {
        List<Seat> result = new List<Seat>();
        for (int i = 0; i < seatRows.Length; i++) {
            if (seatRows[i].leftSeats != null) {
                for (int j = 0; j < seatRows[i].leftSeats.Length; j++) {
                    result.Add(seatRows[i].leftSeats[j]);
                }
            }
            if (seatRows[i].centralSeats != null) {
                for (int j = 0; j < seatRows[i].centralSeats.Length; j++) {
                    result.Add(seatRows[i].centralSeats[j]);
                }
            }
            if (seatRows[i].rightSeats != null) {
                for (int j = 0; j < seatRows[i].rightSeats.Length; j++) {
                    result.Add(seatRows[i].rightSeats[j]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the nearest seat by Utils.FloorDistance; on a tie the first in GetAllSeats order
    /// wins. At least one seat is needed, since allSeats[0] is read first.
    /// </summary>
    public Seat GetSeatClosestToPosition(Vector3 personPosition) {
        List<Seat> allSeats = GetAllSeats();
        Seat result = allSeats[0];
        float minDistance = float.MaxValue;
        foreach (Seat seat in allSeats) {
            float currentDistance = Utils.FloorDistance(personPosition, seat.gameObject.GetComponent<Transform>().position);
            if (currentDistance < minDistance) {
                minDistance = currentDistance;
                result = seat;
            }
        }
        return result;        
    }

    /// <summary>
    /// Collects Door components for exits on the given side: floor-level exits only when flagged
    /// IsOnWings, and all overwing exits on that side. Each door is found by name in the scene on
    /// every call.
    /// </summary>
    public List<Door> GetDoorsOnWing(Schemas.SideType side) {
        List<Door> result = new List<Door>();
        if (aircraftDefinitionType.FloorLevelExits != null) {
            for (int i = 0; i < aircraftDefinitionType.FloorLevelExits.Length; i++) {
                if (aircraftDefinitionType.FloorLevelExits[i].IsOnWings && aircraftDefinitionType.FloorLevelExits[i].Side == side) {
                    result.Add(GameObject.Find(aircraftDefinitionType.FloorLevelExits[i].Name).GetComponent<Door>());
                }
            }
        }
        if (aircraftDefinitionType.OverwingExits != null) {
            for (int i = 0; i < aircraftDefinitionType.OverwingExits.Length; i++) {
                if (aircraftDefinitionType.OverwingExits[i].Side == side) {
                    result.Add(GameObject.Find(aircraftDefinitionType.OverwingExits[i].DoorName).GetComponent<Door>());
                }
            }
        }
        return result;
    }

}
