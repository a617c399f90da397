/*
 * Holds the active Floor in a static field. SetCurrFloor replaces it and sets its position, and
 * GetCurrFloor returns null until a floor is first set.
 */
using UnityEngine;
using UnityEngine.UI;


public class CurrentFloor 
{
    
    private static Floor CurrFloor;

    public static void SetCurrFloor(Floor newFloor, IntegerPair startingPosition)
    {
        if (CurrFloor != null)
        {
           CurrFloor = null;
        }

        CurrFloor = newFloor;
        CurrFloor.SetCurrentPosition(startingPosition);
    }
    
    
    public static Floor GetCurrFloor()
    {
        return CurrFloor;
    }

}
