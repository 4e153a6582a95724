// Stand-in for Unity's UnityEvent (the listeners of a Button's OnClick).
using System;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		private Action m_Calls;

		public void AddListener(Action call)
		{
			m_Calls += call;
		}

		public void Invoke()
		{
			if (m_Calls != null)
			{
				m_Calls();
			}
		}
	}
}
