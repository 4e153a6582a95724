/// <summary>
/// Win, draw or loss outcome of a match.
/// </summary>
public enum MatchResult
{
	Win,
	Draw,
	Loss
}
