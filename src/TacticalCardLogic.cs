using UnityEngine;

/// <summary>
/// Base of a tactical card's in-match logic.
/// </summary>
public abstract class TacticalCardLogic : MonoBehaviour
{
}
