/*
 * Moves the camera over the dungeon map, switches between the map and battle views, and builds
 * floors. A move button updates the floor's position at once, and Update then glides the camera
 * three units toward the next room. There the camera either starts a battle or, if the room has no
 * enemy, glides the last unit to the room's centre and asks MapDrawer to draw. The move and draw
 * flags carry this sequence across frames, and each depth takes its floor arguments from one row
 * of createFloorArgs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraMover : MonoBehaviour
{
    /// <summary>
    /// The camera position for the battle view; map rooms are four units apart, measured from
    /// InitialMapPosition.
    /// </summary>
    private Vector3 BattlePosition1 = new Vector3(0f, 0f, -30f);
    private Vector3 InitialMapPosition = new Vector3(100f, 0.25f, -30f);
    private Vector3 MapPosition;
    public GameObject BattleCanvas;
    public GameObject BattleParent1;
    public GameObject MapCanvas;
    public GameObject FloorButton;
    public CreateFloor createFloor;
    public BattleRunner battleRunner;
    public MapDrawer mapDrawer;
    public Button[] MoveButtons;
    /// <summary>
    /// endPosition is the target room's centre. unexploredPosition is the current glide target:
    /// first the stop three units along, and later endPosition itself.
    /// </summary>
    private Vector3 endPosition;
    private Vector3 unexploredPosition;
    private bool move;
    private bool draw;
    private int depth;
    private int[,] createFloorArgs;

    void DisableMovementButtons()
    {
        // Expects four buttons in north, east, south, west order, the same order as the door
        // indices in SetMovementInteractivity.
        for (int i = 0; i < 4; i++)
            MoveButtons[i].interactable = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        FloorButton.SetActive(false);
        depth = -1;
        // Holds one row per depth, passed as-is to CreateNewFloor; starting depth at -1 makes the
        // first EnterFloor use row 0.
        createFloorArgs = new int[,] { { 4, 6, 4 }, { 5, 8, 6 }, { 6, 11, 8 } };
        EnterFloor();
    }

    // Update is called once per frame
    void Update()
    {
        void StartBattleIfThereIsAnEnemy()
        {
            // Reached at the three-unit stop, where the floor's current position already refers to
            // the new room.
            if (CurrentFloor.GetCurrFloor().GetCurrentRoomHasEnemy())
            {
                StartBattle();
            }
            else
            {
                CurrentFloor.GetCurrFloor().SetCurrentExplored();
                // The buttons are enabled now, while the camera still covers the last unit to
                // endPosition.
                SetMovementInteractivity();
                unexploredPosition = endPosition;
                move = true;
            }
        }

        if(move)
        {
            // MoveTowards lands exactly on its target, so this equality ends each leg. At 0.05
            // units per frame the 3-unit leg takes 60 frames and the last unit 20.
            if (Camera.main.transform.position == unexploredPosition)
            {
                move = false;
                // After the second leg unexploredPosition equals endPosition, so arriving here
                // means the room is drawn; otherwise this is the first stop.
                if (Camera.main.transform.position == endPosition)
                {
                    draw = true;
                }
                else
                    StartBattleIfThereIsAnEnemy();

            }
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, unexploredPosition, 0.05f);
        }

        if(draw == true)
        {
            draw = false;
            mapDrawer.DrawRoom();
        }
    }

    void MoveCamera(float xchange, float ychange, float roomxchange, float roomychange)
    {
        // Both targets are relative to the current camera position. For example, MoveEast from x =
        // 100 stops at x = 103 and ends at x = 104.
        unexploredPosition = new Vector3(Camera.main.transform.position.x + xchange, Camera.main.transform.position.y + ychange, Camera.main.transform.position.z);

        endPosition = new Vector3(Camera.main.transform.position.x + roomxchange, Camera.main.transform.position.y + roomychange, Camera.main.transform.position.z);
        move = true;
    }
    
    public void MoveNorth()
    {
        // Marks the room being left as explored, before the position changes.
        CurrentFloor.GetCurrFloor().SetCurrentExplored();
        DisableMovementButtons();
        Floor currentFloor = CurrentFloor.GetCurrFloor();
        MoveCamera(0, 3, 0, 4);
        IntegerPair newCurrPos = currentFloor.GetCurrentPosition();
        // Going north lowers the second coordinate while the camera moves up.
        newCurrPos.SetSecond(newCurrPos.GetSecond() - 1);
        currentFloor.SetCurrentPosition(newCurrPos);
    }
   

    public void MoveEast()
    {
        CurrentFloor.GetCurrFloor().SetCurrentExplored();
        DisableMovementButtons();
        Floor currentFloor = CurrentFloor.GetCurrFloor();
        MoveCamera(3, 0, 4, 0);
        IntegerPair newCurrPos = currentFloor.GetCurrentPosition();
        // Going east raises the first coordinate.
        newCurrPos.SetFirst(newCurrPos.GetFirst() + 1);
        currentFloor.SetCurrentPosition(newCurrPos);
    }

    public void MoveSouth()
    {
        CurrentFloor.GetCurrFloor().SetCurrentExplored();
        DisableMovementButtons();
        Floor currentFloor = CurrentFloor.GetCurrFloor();
        MoveCamera(0, -3, 0, -4);
        IntegerPair newCurrPos = currentFloor.GetCurrentPosition();
        newCurrPos.SetSecond(newCurrPos.GetSecond() + 1);
        currentFloor.SetCurrentPosition(newCurrPos);
    }

    public void MoveWest()
    {
        CurrentFloor.GetCurrFloor().SetCurrentExplored();
        DisableMovementButtons();
        Floor currentFloor = CurrentFloor.GetCurrFloor();
        MoveCamera(-3, 0, -4, 0);
        IntegerPair newCurrPos = currentFloor.GetCurrentPosition();
        newCurrPos.SetFirst(newCurrPos.GetFirst() - 1);
        currentFloor.SetCurrentPosition(newCurrPos);
    }

    void StartBattle()
    {
        // Swaps the map UI for the battle UI before BattleRunner picks the enemy.
        MapCanvas.SetActive(false);
        BattleCanvas.SetActive(true);
        BattleParent1.SetActive(true);
        // The battle view sits at the origin, seen from BattlePosition1; endPosition is kept so
        // EndBattle can return the camera to the room.
        Camera.main.transform.position = BattlePosition1;
        battleRunner.StartBattle();
    }


    public void EndBattle()
    {
        CurrentFloor.GetCurrFloor().SetCurrentExplored();
        CurrentFloor.GetCurrFloor().SetCurrentRoomHasEnemy(false);
        // Jumps straight to the room centre without the last glide. draw makes Update redraw the
        // room, and the buttons are cleared before the doors are read again.
        Camera.main.transform.position = endPosition;
        MapCanvas.SetActive(true);
        draw = true;
        DisableMovementButtons();
        BattleCanvas.SetActive(false);
        BattleParent1.SetActive(false);
        SetMovementInteractivity();
    }

    // Points to the next floor
    public void EnterFloor()
    {
        // Depth stops at the last row, so every floor after the third reuses that row's arguments.
        if (depth < createFloorArgs.GetLength(0) - 1)
            depth++;

        mapDrawer.DeletePreviousFloor();
        BattleCanvas.SetActive(false);
        BattleParent1.SetActive(false);

        // The new floor is built after a one-second delay, in DeletingFloor.
        StartCoroutine(DeletingFloor());
    }

    IEnumerator DeletingFloor()
    {
        yield return new WaitForSeconds(1);
        FloorButton.SetActive(false);
        DisableMovementButtons();
        // The camera resets to InitialMapPosition, and draw makes the next Update call DrawRoom.
        createFloor.CreateNewFloor(createFloorArgs[depth, 0], createFloorArgs[depth, 1], createFloorArgs[depth, 2]);
        Camera.main.transform.position = InitialMapPosition;
        move = false;
        draw = true;
    }

    public void SetMovementInteractivity()
    {
        Floor currentFloor = CurrentFloor.GetCurrFloor();
        // The doors are read by index 0 to 3 as north, east, south and west, and only an entry of
        // 1 enables its button. Nothing is disabled here, so callers clear the buttons first.
        int[] doors = currentFloor.GetDoorsOfRoom(currentFloor.GetCurrentPosition());

        void EnablesButtonToUnexploredRoom(int index)
        {
            if (doors[index] == 1)
                MoveButtons[index].interactable = true;
        }

        void EnableRelevantButtons()
        {
            // North Door
            EnablesButtonToUnexploredRoom(0);
            // East Door
            EnablesButtonToUnexploredRoom(1);
            // South Door
            EnablesButtonToUnexploredRoom(2);
            // West Door
            EnablesButtonToUnexploredRoom(3);
        }
        EnableRelevantButtons();
    }
}
