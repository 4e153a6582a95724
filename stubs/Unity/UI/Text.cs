// Stand-in for Unity's UI Text; holds its text.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		[SerializeField]
		private string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}
}
