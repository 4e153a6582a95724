// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, TextAnchor, FontStyle).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft
	}

	public enum FontStyle
	{
		Normal,
		Bold
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		private readonly GUIStyleState m_Normal = new GUIStyleState();

		public TextAnchor alignment { get; set; }

		public int fontSize { get; set; }

		public FontStyle fontStyle { get; set; }

		public GUIStyleState normal
		{
			get { return m_Normal; }
		}
	}

	public class GUI
	{
		// What the labels drew this frame, in order; the host reads it back.
		internal static readonly List<string> s_Labels = new List<string>();

		static GUI()
		{
			PlayerLoop.GUIPhase += s_Labels.Clear;
			EngineHost.Host.Resetting += s_Labels.Clear;
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			s_Labels.Add(text);
		}
	}
}
