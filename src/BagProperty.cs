using System;

/// <summary>
/// A bag held in an inventory slot.
/// </summary>
[Serializable]
public class BagProperty
{
    public string id;
}
