// Stand-in for Unity's UI Selectable, the base of Button, Slider and Toggle.
namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		[SerializeField]
		private bool m_Interactable = true;

		[SerializeField]
		private Graphic m_TargetGraphic;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
		}
	}
}
