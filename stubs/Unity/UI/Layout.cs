// Stand-in for Unity's UI layout components (VerticalLayoutGroup, ContentSizeFitter, LayoutElement).
using System.Collections.Generic;

namespace UnityEngine.UI
{
	// Stacks its active children downward from the top, each as tall as its preferred height
	// (LayoutElement) or else its rect; runs when the canvas updates, while enabled.
	public class VerticalLayoutGroup : MonoBehaviour
	{
		private static readonly List<VerticalLayoutGroup> s_Groups = new List<VerticalLayoutGroup>();

		[SerializeField]
		private float m_Spacing;

		static VerticalLayoutGroup()
		{
			EngineHost.Host.Resetting += s_Groups.Clear;
		}

		private void OnEnable()
		{
			s_Groups.Add(this);
		}

		private void OnDisable()
		{
			s_Groups.Remove(this);
		}

		private void LateUpdate()
		{
			Layout();
		}

		internal static void LayoutAll()
		{
			foreach (VerticalLayoutGroup group in s_Groups.ToArray())
			{
				group.Layout();
			}
		}

		private void Layout()
		{
			RectTransform area = transform as RectTransform;
			float top = area == null ? 0f : area.rect.y + area.rect.height;
			float y = 0f;
			for (int i = 0; i < transform.childCount; i++)
			{
				RectTransform child = transform.GetChild(i) as RectTransform;
				if (child == null || !child.gameObject.activeSelf)
				{
					continue;
				}
				LayoutElement element = child.GetComponent<LayoutElement>();
				float height = element != null && element.preferredHeight >= 0f ? element.preferredHeight : child.rect.height;
				Vector3 position = child.localPosition;
				position.y = top - y - height * (1f - child.pivot.y);
				child.localPosition = position;
				y += height + m_Spacing;
			}
		}
	}

	public class ContentSizeFitter : MonoBehaviour
	{
	}

	public class LayoutElement : MonoBehaviour
	{
		[SerializeField]
		private float m_PreferredHeight = -1f;

		public float preferredHeight
		{
			get { return m_PreferredHeight; }
			set { m_PreferredHeight = value; }
		}
	}
}
