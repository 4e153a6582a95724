// Stand-in for Unity's Canvas and CanvasGroup.
using UnityEngine.UI;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		[SerializeField]
		private Camera m_Camera;

		public Camera worldCamera
		{
			get { return m_Camera; }
			set { m_Camera = value; }
		}

		// Runs the pending layout now, as the canvas would before drawing.
		public static void ForceUpdateCanvases()
		{
			VerticalLayoutGroup.LayoutAll();
		}
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField]
		private float m_Alpha = 1f;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = value; }
		}
	}
}
