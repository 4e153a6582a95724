/*
 * A formation layout keyed by shirt number, mapping each number to a position and a slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormationData
{
    public string ID;
    public Dictionary<int, PlayerPosition> Positions;
    public Dictionary<int, float[]> Slots;

    /// <summary>
    /// A number missing from the dictionary throws KeyNotFoundException.
    /// </summary>
    public PlayerPosition GetPositionFromNumber(int number)
    {
        return Positions[number];
    }

    public Vector3 GetSlotPosition(int number)
    {
        // Slots hold x and z, and y is always 0, so {3, -10} becomes (3, 0, -10).
        return new Vector3(Slots[number][0], 0f, Slots[number][1]);
    }
}
