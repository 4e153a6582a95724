/// <summary>
/// Soft currencies; each name is also the inventory item id ("inv_" + name as player property).
/// </summary>
public enum Currency
{
    coins,
    fury_points
}
