public class FinishGameAdButton : AdButtonConditions
{
}
