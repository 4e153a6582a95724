/// <summary>
/// The two kinds of bag; Reward, being first, is the default value 0.
/// </summary>
public enum BagType
{
    Reward,
    Shop
}
