using UnityEngine;

/// <summary>
/// A tactical card shown in the match HUD deck.
/// </summary>
public class SimHUDCardPrototype : MonoBehaviour
{
	public TacticalCard TacticalCard { get; set; }
}
