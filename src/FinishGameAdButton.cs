/// <summary>
/// Ad button conditions with nothing added; it behaves exactly as AdButtonConditions.
/// </summary>
public class FinishGameAdButton : AdButtonConditions
{
}
