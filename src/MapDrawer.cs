/*
 * Draws the player's current room onto a tilemap and erases all drawn rooms when a floor is
 * replaced. DrawRoom reads the active Floor from CurrentFloor and uses the tile cell under
 * GPSForDrawing as the room centre. It draws corners, a wall or door on each side and an exit tile
 * when needed, then queues that centre. DeletePreviousFloor drains the queue and clears every
 * offset DrawRoom can write: 3 for corners and walls, 6 for doors and 9 for unexplored markers.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class MapDrawer : MonoBehaviour
{
    public Tilemap RoomMap;

    /// <summary>
    /// Tile variants are picked at random. Doors and Corners need at least 8 entries, and Walls,
    /// Unexplored and Exits need at least 4, because Random.Range with int arguments excludes its
    /// maximum.
    /// </summary>
    public Tile[] Doors;
    public Tile[] Walls;
    public Tile[] Corners;
    public Tile[] Unexplored;
    public Tile[] Exits;

    public GameObject GPSForDrawing;
    public GameObject exit;

    /// <summary>
    /// Centres of every room drawn since the last DeletePreviousFloor, with repeats if the same
    /// room is drawn more than once.
    /// </summary>
    private Queue<Vector3Int> RoomsDrawn = new Queue<Vector3Int>();
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// For each queued centre, sets to null the centre, the four corners, and the wall, door and
    /// unexplored offsets on all four sides, leaving the queue empty.
    /// </summary>
    public void DeletePreviousFloor()
    {

        void DeleteCorners(Vector3Int tileLoc)
        {
            RoomMap.SetTile(new Vector3Int(tileLoc.x + 3, tileLoc.y + 3, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x + 3, tileLoc.y - 3, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x - 3, tileLoc.y + 3, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x - 3, tileLoc.y - 3, tileLoc.z), null);
}

        void DeleteWalls(Vector3Int tileLoc)
        {
            RoomMap.SetTile(new Vector3Int(tileLoc.x + 3, tileLoc.y, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x - 3, tileLoc.y, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x, tileLoc.y + 3, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x, tileLoc.y - 3, tileLoc.z), null);
        }

        void DeleteDoors(Vector3Int tileLoc)
        {
            RoomMap.SetTile(new Vector3Int(tileLoc.x + 6, tileLoc.y, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x - 6, tileLoc.y, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x, tileLoc.y + 6, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x, tileLoc.y - 6, tileLoc.z), null);
        }

        void DeleteUnexplored(Vector3Int tileLoc)
        {
            RoomMap.SetTile(new Vector3Int(tileLoc.x + 9, tileLoc.y, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x - 9, tileLoc.y, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x, tileLoc.y + 9, tileLoc.z), null);
            RoomMap.SetTile(new Vector3Int(tileLoc.x, tileLoc.y - 9, tileLoc.z), null);
        }


        void DeleteRoom(Vector3Int tileLoc)
        {
            RoomMap.SetTile(new Vector3Int(tileLoc.x, tileLoc.y, tileLoc.z), null);
            DeleteCorners(tileLoc);
            DeleteDoors(tileLoc);
            DeleteUnexplored(tileLoc);
            DeleteWalls(tileLoc);  
        }

       
        while (RoomsDrawn.Count > 0)
        {
            DeleteRoom(RoomsDrawn.Dequeue());
        }
    }

    public void DrawRoom()
    {
        Floor currFloor = CurrentFloor.GetCurrFloor();

        void DrawCorners(Vector3Int center)
        {
            // Corner rotations are top-right 270, bottom-right 180, bottom-left 90 degrees, with
            // top-left unrotated.
            RoomMap.SetTile(new Vector3Int(center.x + 3, center.y + 3, center.z), Corners[UnityEngine.Random.Range(0, 8)]);
            RoomMap.SetTransformMatrix(new Vector3Int(center.x + 3, center.y + 3, center.z), Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, 270f), Vector3.one));
            RoomMap.SetTile(new Vector3Int(center.x + 3, center.y - 3, center.z), Corners[UnityEngine.Random.Range(0, 8)]);
            RoomMap.SetTransformMatrix(new Vector3Int(center.x + 3, center.y - 3, center.z), Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, 180f), Vector3.one));
            RoomMap.SetTile(new Vector3Int(center.x - 3, center.y + 3, center.z), Corners[UnityEngine.Random.Range(0, 8)]);
            RoomMap.SetTile(new Vector3Int(center.x - 3, center.y - 3, center.z), Corners[UnityEngine.Random.Range(0, 8)]);
            RoomMap.SetTransformMatrix(new Vector3Int(center.x - 3, center.y - 3, center.z), Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, 90f), Vector3.one));
        }

        void RotateTile(Vector3Int tileLoc, float rotation)
        {
            RoomMap.SetTransformMatrix(tileLoc, Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, rotation), Vector3.one));
        }

        // Chooses the rotation from the offset used. Doors at plus or minus 6 vertically turn 90
        // degrees, the west wall (-3, 0) turns 90, the south wall (0, -3) turns 180 and the east
        // wall (3, 0) turns 270. The north wall and the horizontal doors keep 0 degrees.
        void RotateTileIfNeeded(Vector3Int tileLoc, int xChange, int yChange)
        {
            // 0 degrees, normal orientation

            if (yChange == 6 || yChange == -6)
            {
                // 90 degrees
                RotateTile(tileLoc, 90);
            } else if (xChange ==  -3)
            {
                // 90 degrees
                RotateTile(tileLoc, 90);
            } else if (yChange == -3)
            {
                // 180
                RotateTile(tileLoc, 180);
            }
            else if (xChange == 3)
            {
                // 270
                RotateTile(tileLoc, 270);
            }
        }

        void DrawWall(Vector3Int center, int xChange, int yChange)
        {
            Vector3Int wallLoc = new Vector3Int(center.x + xChange, center.y + yChange, center.z);
            RoomMap.SetTile(wallLoc, Walls[UnityEngine.Random.Range(0, 4)]);
            RotateTileIfNeeded(wallLoc, xChange, yChange);
         } 

        void DrawUnexplored(Vector3Int center, int xChange, int yChange)
        {
            RoomMap.SetTile(new Vector3Int(center.x + xChange, center.y + yChange, center.z), Unexplored[UnityEngine.Random.Range(0, 4)]);
        }

        void DrawDoor(Vector3Int center, int xChange, int yChange)
        {
            Vector3Int doorLoc = new Vector3Int(center.x + xChange, center.y + yChange, center.z);
            RoomMap.SetTile(doorLoc, Doors[UnityEngine.Random.Range(0, 8)]);
            RotateTileIfNeeded(doorLoc, xChange, yChange);
        }

        // A side with a door toward an unexplored room gets a door two steps out and an unexplored
        // marker three steps out. A door toward an explored room, or no door, is drawn as a wall
        // one step out. With step (0, 3), the north door lands at (0, 6) and its marker at (0, 9).
        void DrawDoorOrWall(int door, Vector3Int center, bool[] explored, int index, int xChange, int yChange)
        {
            if (door == 1)
            {
                if (!explored[index])
                {
                    DrawDoor(center, xChange * 2, yChange * 2);
                    DrawUnexplored(center, xChange * 3, yChange * 3);
                } else
                {
                    DrawWall(center, xChange, yChange);
                }
            } else
            {
                DrawWall(center, xChange, yChange);
            }
        }

        void RemoveExploreTile(Vector3Int center, int xChange, int yChange)
        {
            Vector3Int doorLoc = new Vector3Int(center.x + xChange, center.y + yChange, center.z);
            RoomMap.SetTile(doorLoc, null);
        }

        void DetermineDrawNeed(Vector3Int center, int[] doors, bool[] explored, int index, int xChange, int yChange)
        {
            DrawDoorOrWall(doors[index], center, explored, index, xChange, yChange);
            
            // Clears the base offset beside an unexplored neighbour; a wall drawn toward an
            // explored one stays.
            if (doors[index] == 1 && !explored[index])
            {
                RemoveExploreTile(center, xChange, yChange);
            }
        }

        // The explored flags come from the floor's current position, which matches loc because
        // DrawRoom passes GetCurrentPosition. The four calls use steps of 3 in door index order:
        // north, east, south, west.
        void DrawWallsAndDoors(IntegerPair loc, Vector3Int center)
        {
            int[] doors = currFloor.GetDoorsOfRoom(loc);
            bool[] explored = currFloor.GetListOfExploredAdjacentRooms();
            DetermineDrawNeed(center, doors, explored, 0, 0, 3);
            DetermineDrawNeed(center, doors, explored, 1, 3, 0);
            DetermineDrawNeed(center, doors, explored, 2, 0, -3);
            DetermineDrawNeed(center, doors, explored, 3, -3, 0);
        }


        void DrawExit(IntegerPair loc, Vector3Int tileLoc)
        {
            // States above 4 are exit (6) and explored exit (5). For these, the exit tile replaces
            // the centre and the exit object is activated.
            if (CurrentFloor.GetCurrFloor().GetMap()[loc.GetSecond(), loc.GetFirst()] > 4) {
                exit.SetActive(true);
                RoomMap.SetTile(tileLoc, Exits[UnityEngine.Random.Range(0, 4)]);
            }
        }
        
        void DrawExploredRoom(IntegerPair loc, Vector3Int currentCenter)
        {
            DrawCorners(currentCenter);
            DrawWallsAndDoors(loc, currentCenter);
            DrawExit(loc, currentCenter);
        }

        // The centre is the tilemap cell containing GPSForDrawing's world position, so that object
        // must already sit on the room when DrawRoom is called.
        Vector3Int roomLoc = RoomMap.WorldToCell(GPSForDrawing.transform.position);
        DrawExploredRoom(currFloor.GetCurrentPosition(), roomLoc);
        // Queued so that DeletePreviousFloor can later clear this room's tiles.
        RoomsDrawn.Enqueue(roomLoc);
    }


}
