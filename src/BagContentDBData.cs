using System;

/// <summary>
/// What a bag holds.
/// </summary>
[Serializable]
public class BagContentDBData
{
    public string id;
}
