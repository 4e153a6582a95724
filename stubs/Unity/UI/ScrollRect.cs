// Stand-in for Unity's UI ScrollRect.
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
	}
}
