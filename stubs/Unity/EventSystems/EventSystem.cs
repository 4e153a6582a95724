// Stand-in for Unity's EventSystem.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		[SerializeField]
		private int m_DragThreshold = 10;

		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}
	}
}
