// Stand-in for Unity's Collider (only named, as OnTriggerEnter's parameter).
namespace UnityEngine
{
	public class Collider : Component
	{
	}
}
