// Stand-in for Unity's UI Toggle.
namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
	}
}
