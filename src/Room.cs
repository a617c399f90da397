/*
 * Holds a room's grid position and whether it has a challenge. Neither field has a setter, and the
 * location object is kept as passed rather than copied.
 */
using UnityEngine;
using UnityEngine.UI;

public class Room
{
    private IntegerPair location;
    private bool hasChallenge;

    public Room(IntegerPair loc, bool hasChallenge)
    {
        location = loc;
        this.hasChallenge = hasChallenge;
    }

    public bool GetHasChallenge()
    {
        return hasChallenge;
    }

    public IntegerPair GetLocation()
    {
        return location;
    }


}
