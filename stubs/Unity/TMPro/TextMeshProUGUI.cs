// Stand-in for TextMeshPro's TextMeshProUGUI; holds its text and (as a Graphic) its colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		[SerializeField]
		private string m_text = "";

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}
}
