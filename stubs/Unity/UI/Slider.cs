// Stand-in for Unity's UI Slider (left to right, 0..1); the handle's anchors follow the value.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[SerializeField]
		private RectTransform m_HandleRect;

		[SerializeField]
		private float m_Value;

		public float value
		{
			get { return m_Value; }
			set
			{
				m_Value = value < 0f ? 0f : (value > 1f ? 1f : value);
				if (m_HandleRect != null)
				{
					Vector2 anchorMin = m_HandleRect.anchorMin;
					Vector2 anchorMax = m_HandleRect.anchorMax;
					anchorMin.x = anchorMax.x = m_Value;
					m_HandleRect.anchorMin = anchorMin;
					m_HandleRect.anchorMax = anchorMax;
				}
			}
		}
	}
}
