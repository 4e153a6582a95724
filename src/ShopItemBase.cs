using System;

/// <summary>
/// A shop offer.
/// </summary>
[Serializable]
public class ShopItemBase
{
    public string id;
}
