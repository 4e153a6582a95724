/// <summary>
/// A scene singleton that holds one settable flag named End.
/// </summary>
public class TutorialManager : MonoSingleton<TutorialManager>
{
	public bool End { get; set; }
}
