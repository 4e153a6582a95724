// Stand-in for Unity's UI Button.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		private readonly UnityEvent m_OnClick = new UnityEvent();

		public UnityEvent onClick
		{
			get { return m_OnClick; }
		}
	}
}
