// Stand-in for Unity's UI Image (simple type: one quad over its rect).
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		[SerializeField]
		private Sprite m_Sprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}
}
