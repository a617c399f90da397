/*
 * Builds each new dungeon floor by a random walk over a size-by-size grid, then installs it as the
 * active floor. CreateNewFloor checks its arguments and places a starting room. It then moves the
 * shared currPosition one cell at a time in random legal directions. Whenever the walk reaches an
 * empty cell it adds a room with doors, and it stops once the floor holds totalRoomCount rooms.
 * Directions are coded 0 north (second minus 1), 1 east (first plus 1), 2 south (second plus 1)
 * and 3 west (first minus 1), matching Floor's door indexes. The cell where the walk ends becomes
 * the exit, and the floor is then handed to CurrentFloor and the floor counter text is updated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CreateFloor : MonoBehaviour
{
    public MapDrawer drawer;
    public CameraMover cameraMover;
    public Text FloorText; 

    /// <summary>
    /// Floor counter shown in FloorText. Start sets it to -1 so the first CreateNewFloor call
    /// displays Floor 0.
    /// </summary>
    private int Depth;

    void Start()
    {
        Depth = -1;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns the directions whose step stays inside the grid. List.Remove deletes by value, which
    /// works because each value is its own direction code. For example, at (0,0) in a 5 grid, north
    /// (0) and west (3) are removed, leaving [1, 2].
    /// </summary>
    private List<int> GetLegalPositions(IntegerPair currPosition, int size)
    {
        List<int> LegalPositions = new List<int>();
        LegalPositions.Add(0);
        LegalPositions.Add(1);
        LegalPositions.Add(2);
        LegalPositions.Add(3);
        if (currPosition.GetFirst() - 1 < 0)
        {
            LegalPositions.Remove(3);
        }
        if (currPosition.GetSecond() + 1 >= size)
        {
            LegalPositions.Remove(2);
        }
        if (currPosition.GetFirst() + 1 >= size)
        {
            LegalPositions.Remove(1);
        }
        if (currPosition.GetSecond() - 1 < 0)
        {
            LegalPositions.Remove(0);
        }
        return LegalPositions;
    }

    /// <summary>
    /// Moves currPosition in place by one cell, and any value other than 0, 1 or 2 is treated as
    /// west. Callers pass only directions from GetLegalPositions, so the pair stays inside the
    /// grid.
    /// </summary>
    private void UpdatePosition(IntegerPair currPosition, int directionMoved)
    {
       
        if (directionMoved == 0)
        {
            //North
            currPosition.SetSecond(currPosition.GetSecond() - 1);
        }
        else if (directionMoved == 1)
        {
            // East
            currPosition.SetFirst(currPosition.GetFirst() + 1);
        }
        else if (directionMoved == 2)
        {
            // South
            currPosition.SetSecond(currPosition.GetSecond() + 1);
        }
        else
        {
            // West
            currPosition.SetFirst(currPosition.GetFirst() - 1);
        }
    }

    /// <summary>
    /// Builds the four-entry door request for the room just entered at currentPos. It sets a door
    /// back toward the cell the walk came from, opposite to directionMoved, plus a coin-flip door
    /// to each in-bounds occupied neighbour. Floor.UpdateDoors later drops doors that face empty
    /// cells and mirrors the kept ones onto the neighbours.
    /// </summary>
    private int[] GenerateDoors(int directionMoved, Floor newFloor, IntegerPair currentPos)
    {
        int[] doors = new int[4];
        int size = newFloor.GetSize();
        
        void AddConnectionToSpecificRoom(int doorIndex, int xdiff, int ydiff)
        {
            // Random.Range with integer bounds excludes the maximum, so this is a 50% chance. An
            // existing door, such as the one back to the previous room, is never cleared here.
            if (UnityEngine.Random.Range(0,2) == 1)
            {
               if (newFloor.IsLocOccupied(new IntegerPair(currentPos.GetFirst() + xdiff, currentPos.GetSecond() + ydiff)))
                {
                    doors[doorIndex] = 1;
                }
            }
        }

        void AddConnectionToRooms()
        {
            if (currentPos.GetSecond() < size - 1)
            {
                AddConnectionToSpecificRoom(2, 0, 1);
            }
            if (currentPos.GetFirst() > 0)
            {
                AddConnectionToSpecificRoom(3, -1, 0);
            }
            if (currentPos.GetSecond() > 0)
            {
                AddConnectionToSpecificRoom(0, 0, -1);
            }
            if (currentPos.GetFirst() < size - 1)
            {
                AddConnectionToSpecificRoom(1, 1, 0);
            }
        }

        void GenerateDoorToPreviousRoom(int directionMatch, int doorIndex)
        {
            if (directionMoved == directionMatch)
            {
                doors[doorIndex] = 1;
            }
        }

        void FindAndGenerateDoorToPreviousRoom()
        {
            // Moving north (0) means the previous room lies south, so door 2 is set. Likewise east
            // pairs with 3, south with 0 and west with 1.
            GenerateDoorToPreviousRoom(0, 2);
            GenerateDoorToPreviousRoom(1, 3);
            GenerateDoorToPreviousRoom(2, 0);
            GenerateDoorToPreviousRoom(3, 1);
        }

        FindAndGenerateDoorToPreviousRoom();
        AddConnectionToRooms();
        return doors;
        
    }

    
    /// <summary>
    /// Throws when more rooms are asked for than the grid has cells, or when enemies exceed
    /// totalRoomCount minus 2, which leaves room for an enemy-free start room and exit room.
    /// Example: size 3 with 6 rooms allows at most 4 enemies.
    /// </summary>
    public void CreateNewFloor(int size, int totalRoomCount, int totalEnemies)
    {
        // sanitize input
        if (totalRoomCount > size * size | (totalRoomCount - 2) < totalEnemies)
        {
            throw new Exception("Incorrect parameters for floor generation");
        }

        // setup
        Floor prevFloor = CurrentFloor.GetCurrFloor();
        Floor newFloor = new Floor(size);
        IntegerPair currPosition = new IntegerPair(size / 2, 0);
        IntegerPair prevPosition = new IntegerPair(size / 2, 0);

        void SetStartPositionAndRoom()
        {
            // If the previous floor's player ended past the middle row of that floor (second above
            // half its size), the new floor starts on the last row instead of row 0. For example,
            // ending at second 3 on a 5 grid gives a start of (2,4) on a new 5 grid.
            if (prevFloor != null)
            {
                if (prevFloor.GetCurrentPosition().GetSecond() > prevFloor.GetSize() / 2)
                {
                    currPosition.SetSecond(size - 1);
                }
            }          
            // Copies are passed so that later in-place moves of currPosition do not change the
            // floor's position or the room's dictionary key.
            newFloor.SetCurrentPosition(new IntegerPair(currPosition.GetFirst(), currPosition.GetSecond()));
            newFloor.AddRoom(new Room(new IntegerPair(currPosition.GetFirst(), currPosition.GetSecond()), false), new int[4]);
        }

        int GetNewPosition()
        { 
            List<int> legalPositions = GetLegalPositions(currPosition, size);
            int randNum = UnityEngine.Random.Range(0, legalPositions.Count);
            int directionMoved = legalPositions[randNum];
            UpdatePosition(currPosition, directionMoved);
            return directionMoved;
        }

        // Chooses whether the new room holds an enemy. The room is forced to be a challenge once
        // the remaining enemies equal roomsLeftToMake minus 1; otherwise it is a coin flip. This
        // keeps enemies at most roomsLeftToMake minus 1, so the final room, which becomes the
        // exit, never gets one. Example: 4 rooms left with 3 enemies forces a challenge room,
        // leaving 3 rooms for 2 enemies.
        void SetRoomType(int randomDirection, int roomsLeftToMake)
        {
            int[] doors = GenerateDoors(randomDirection, newFloor, currPosition);
            if (totalEnemies > 0)
            {
                if (totalEnemies == roomsLeftToMake - 1 || UnityEngine.Random.Range(0, 2) == 1)
                {
                    newFloor.AddRoom(new Room(new IntegerPair(currPosition.GetFirst(), currPosition.GetSecond()), true), doors);
                    totalEnemies--;
                    return;
                }
            }
            newFloor.AddRoom(new Room(new IntegerPair(currPosition.GetFirst(), currPosition.GetSecond()), false), doors);
            
        }

        // Revisiting an occupied cell only moves the walk on and adds no room, door or enemy, so
        // the loop may take many steps per new room.
        void IfUnoccupiedCreateRoom(int randomDirection)
        { 
            if (!newFloor.IsLocOccupied(currPosition))
            {
                int roomsLeftToMake = totalRoomCount - newFloor.GetTotalRooms();
                SetRoomType(randomDirection, roomsLeftToMake);
            }   
        }

        void UpdatePreviousPosition()
        { 
            prevPosition.SetFirst(currPosition.GetFirst());
            prevPosition.SetSecond(currPosition.GetSecond());
        }
        
        void CreateRooms()
        { 
            // Stops as soon as the last room is added, so currPosition then holds that final room,
            // which InitializeFloor marks as the exit.
            while (totalRoomCount > newFloor.GetTotalRooms())
            {
                int randomDirection = GetNewPosition();
                IfUnoccupiedCreateRoom(randomDirection);
                UpdatePreviousPosition();
            }
        }

        void InitializeFloor()
        {
            newFloor.SetExit(new IntegerPair(currPosition.GetFirst(), currPosition.GetSecond()));
            // The floor's own position object is passed, so SetCurrentPosition sees no movement.
            // Its effect here is to mark the start cell as explored.
            CurrentFloor.SetCurrFloor(newFloor, newFloor.GetCurrentPosition());
            cameraMover.SetMovementInteractivity();
        }


        // actual code
        SetStartPositionAndRoom();
        CreateRooms();
        InitializeFloor();

        Depth++;
        FloorText.text = "Floor " + Depth.ToString();

    }

    
}
