/*
 * Stores one floor's grid: a cell-state map, a per-cell door table and a dictionary of Room
 * objects, plus the player's current cell. All grids are indexed [second, first], so a pair's
 * first value is the column and its second value is the row. AddRoom writes the cell state and
 * calls UpdateDoors, which keeps the door entries of neighbouring cells consistent with each
 * other. SetCurrentPosition marks the cell being left as explored and remembers which side it lies
 * on. CreateFloor builds floors through these methods, and MapDrawer reads them through the
 * getters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Map values: 0 no room, 1 explored, 2 challenge, 4 empty,
// 5 explored exit, 6 exit room
public class Floor
{
    private int[,] Map;
    /// <summary>
    /// Door flags per cell, laid out as [row, column, direction] with 0 north, 1 east, 2 south and
    /// 3 west; a value of 1 means there is a door.
    /// </summary>
    private int[,,] DoorMap;
    /// <summary>
    /// Keyed by IntegerPair value equality. A key object must not be changed after it is inserted,
    /// or its hash will no longer match.
    /// </summary>
    private Dictionary<IntegerPair, Room> AllRooms;
    private IntegerPair CurrentPosition;
    /// <summary>
    /// Only ever set to true by SetCurrentPosition; clearing it is left to SetCurrentRoomHasEnemy.
    /// </summary>
    private bool CurrentRoomHasEnemy;
    /// <summary>
    /// Side (0-3) on which the most recently left room lies, or -1 before the first move.
    /// </summary>
    private int PreviousRoomDirection;
    private int MapSize;

    public Floor(int mapSize)
    {
        CurrentPosition = new IntegerPair(-1, -1);
        Map = new int[mapSize, mapSize];
        DoorMap = new int[mapSize, mapSize, 4];
        AllRooms = new Dictionary<IntegerPair, Room>();
        MapSize = mapSize;
        PreviousRoomDirection = -1;
    }

    /// <summary>
    /// CurrentPosition starts at the (-1,-1) placeholder, so SetCurrentPosition must be called
    /// before any position-based method.
    /// </summary>
    public Floor(int[,] map, Dictionary<IntegerPair, Room> rooms, int[,,] doorMap)
    {
        Map = map;
        AllRooms = rooms;
        DoorMap = doorMap;
        CurrentPosition = new IntegerPair(-1, -1);
        MapSize = Map.GetLength(0);
        PreviousRoomDirection = -1;
    }

    public Room GetRoom(IntegerPair loc)
    {
        return AllRooms[loc];
    }

    public int[] GetDoorsOfRoom(IntegerPair loc)
    {
        
        // Returns a new four-element array, so callers may change it without touching DoorMap.
        return new int[] { DoorMap[loc.GetSecond(), loc.GetFirst(), 0], DoorMap[loc.GetSecond(), loc.GetFirst(), 1], DoorMap[loc.GetSecond(), loc.GetFirst(), 2], DoorMap[loc.GetSecond(), loc.GetFirst(), 3] };
    }

    public bool IsLocOccupied(IntegerPair loc)
    {
        // Any nonzero state counts as occupied: explored, challenge, empty or exit.
        if (Map[loc.GetSecond(), loc.GetFirst()] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets this cell's four doors from the request and from the neighbours' existing doors. A side
    /// gets a door only if that neighbour is in bounds and occupied, and either the request or the
    /// neighbour's facing door asks for one. A requested door is also written onto the neighbour.
    /// Example: adding (2,3) with doors[0] = 1 while (2,2) is occupied sets both DoorMap[2,2,2] and
    /// DoorMap[3,2,0] to 1.
    /// </summary>
    public void UpdateDoors(IntegerPair loc, int[] doors)
    {


        // Method for updating 4 doors separately
        int UpdateDoor(int xChange, int yChange, int index, int reverseIndex)
        {

            if (doors[index] == 1)
            {
                DoorMap[loc.GetSecond() + yChange, loc.GetFirst() + xChange, reverseIndex] = 1;
            }

            if (DoorMap[loc.GetSecond() + yChange, loc.GetFirst() + xChange, reverseIndex] == 1)
            {
                return 1;
            }
            return 0;
        }

        int UpdateNorthernDoor()
        {
            if (loc.GetSecond() > 0 && Map[loc.GetSecond() - 1,loc.GetFirst()] > 0)
            {
                return UpdateDoor(0, -1, 0, 2);
            }
            return 0;
        }

        int UpdateEasternDoor()
        {
            if (loc.GetFirst() < MapSize - 1 && Map[loc.GetSecond(), loc.GetFirst() + 1] > 0)
            {
                return UpdateDoor(1, 0, 1, 3);
            }
            return 0;
        }

        int UpdateSouthernDoor()
        {
            if (loc.GetSecond() < MapSize - 1 && Map[loc.GetSecond() + 1, loc.GetFirst()] > 0)
            {
                return UpdateDoor(0, 1, 2, 0);
            }
            return 0;
        }

        int UpdateWesternDoor()
        {
            if (loc.GetFirst() > 0 && Map[loc.GetSecond(), loc.GetFirst() - 1] > 0)
            {
                return UpdateDoor(-1, 0, 3, 1);
            }
            return 0;
        }

        DoorMap[loc.GetSecond(), loc.GetFirst(), 0] = UpdateNorthernDoor();
        DoorMap[loc.GetSecond(), loc.GetFirst(), 1] = UpdateEasternDoor();
        DoorMap[loc.GetSecond(), loc.GetFirst(), 2] = UpdateSouthernDoor();
        DoorMap[loc.GetSecond(), loc.GetFirst(), 3] = UpdateWesternDoor();
    }


    public void AddRoom(Room newRoom, int[] doors)
    {
        IntegerPair xy = newRoom.GetLocation();
        // Only an explored cell (1) rejects the room. Any other state, including an existing
        // unexplored room, is overwritten together with its dictionary entry.
        if (Map[xy.GetSecond(), xy.GetFirst()] == 1)
        {
            throw new Exception("Location occupied by room");
        }

        if (newRoom.GetHasChallenge())
        {
            Map[xy.GetSecond(), xy.GetFirst()] = 2;
        } else
        {
            Map[xy.GetSecond(), xy.GetFirst()] = 4;
        }

        AllRooms[xy] = newRoom;

        UpdateDoors(xy, doors);
    }

    public int GetSize()
    {
        return MapSize;
    }

    public void SetExit(IntegerPair exitPos)
    {
        // Replaces the cell's state with 6 whatever it held before; SetExplored later turns this
        // into 5.
        Map[exitPos.GetSecond(), exitPos.GetFirst()] = 6;
    }

    public int GetTotalRooms()
    {
        return AllRooms.Count;
    }

    public IntegerPair GetCurrentPosition()
    {
        return CurrentPosition;
    }

    /// <summary>
    /// Records which side the old room lies on and marks the old cell explored (noting an enemy
    /// there) before moving. The initial (-1,-1) position skips both.
    /// </summary>
    public void SetCurrentPosition(IntegerPair newPos)
    {

        // The arguments are old minus new position, so a positive x difference means the old room
        // lies east (1). A move from (2,2) to (2,3) gives ydiff -1 and therefore direction 0,
        // north. A zero difference leaves the previous value unchanged.
        void DirectionOfPreviousRoom(int xdiff, int ydiff)
        {
            if (xdiff > 0)
            {
                PreviousRoomDirection = 1;
            } else if (xdiff < 0)
            {
                PreviousRoomDirection = 3;
            } else if (ydiff > 0)
            {
                PreviousRoomDirection = 2;
            } else if (ydiff < 0)
            {
                PreviousRoomDirection = 0;
            }
        }

        void DoesRoomContainEnemy()
        {
            if (CurrentPosition.GetFirst() >= 0 && CurrentPosition.GetSecond() >= 0)
            {
                if (Map[CurrentPosition.GetSecond(), CurrentPosition.GetFirst()] == 2)
                {
                    CurrentRoomHasEnemy = true;
                }
                // This runs before SetPosition, so the cell being marked explored is the one being
                // left.
                SetCurrentExplored();

            }
        }

        void SetPosition()
        {
            // Copies the values into the existing object instead of storing newPos. Callers
            // therefore keep ownership of their own pair, and anyone holding GetCurrentPosition's
            // result sees the update.
            CurrentPosition.SetFirst(newPos.GetFirst());
            CurrentPosition.SetSecond(newPos.GetSecond());
        }

        // actual code
        if (CurrentPosition.GetFirst() >= 0 && CurrentPosition.GetSecond() >= 0)
            DirectionOfPreviousRoom(CurrentPosition.GetFirst() - newPos.GetFirst(), CurrentPosition.GetSecond() - newPos.GetSecond());
        DoesRoomContainEnemy();
        SetPosition();
    }

    public void SetExplored(IntegerPair loc)
    {
        // Exit states 5 and 6 become explored exit (5). Every other state, including a challenge
        // room (2), becomes plain explored (1).
        if (Map[loc.GetSecond(), loc.GetFirst()] > 4)
        {
            Map[loc.GetSecond(), loc.GetFirst()] = 5;
        } else
        {
            Map[loc.GetSecond(), loc.GetFirst()] = 1;
        }
    }

    public void SetCurrentExplored()
    {
        SetExplored(CurrentPosition);
    }

    public int GetPreviousRoomDirection()
    {
        return PreviousRoomDirection;
    }

    /// <summary>
    /// An entry is true only when that neighbour is explored (value 1 or 5).
    /// Out-of-bounds sides stay false.
    /// </summary>
    public bool[] GetListOfExploredAdjacentRooms()
    {

        bool[] rooms = new bool[] { false, false, false, false };

       bool IsRoomExplored(int xChange, int yChange)
        {

            int maybeRoomStatus = Map[CurrentPosition.GetSecond() + yChange, CurrentPosition.GetFirst() + xChange];

            if (maybeRoomStatus == 1 | maybeRoomStatus == 5)
            {
                return true;
            } else
            {
                return false;
            }

        }

        void SetRoomsThatAreWithinBounds()
        {
            if (CurrentPosition.GetSecond() > 0)
            {
                rooms[0] = IsRoomExplored(0, -1);
            }
            if (CurrentPosition.GetFirst() < MapSize - 1)
            {
                {
                    rooms[1] = IsRoomExplored(1, 0);
                }
            }
            if (CurrentPosition.GetSecond() < MapSize - 1)
            {
                {
                    rooms[2] = IsRoomExplored(0, 1);
                }
            }
            if (CurrentPosition.GetFirst() > 0)
            {
                {
                    rooms[3] = IsRoomExplored(-1, 0);
                }
            }
        }

        // actual code
        SetRoomsThatAreWithinBounds();
        return rooms;
    }

    public bool GetCurrentRoomHasEnemy()
    {
        return CurrentRoomHasEnemy;
    }

    public void SetCurrentRoomHasEnemy(bool currentRoomHasEnemy)
    {
        CurrentRoomHasEnemy = currentRoomHasEnemy;
    }
    public int[,] GetMap()
    {
        // Returns the live array, not a copy; MapDrawer reads it to detect exit cells.
        return Map; 
    }
}
