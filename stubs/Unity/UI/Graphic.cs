// Stand-in for Unity's UI Graphic; builds its mesh through VertexHelper when the canvas rebuilds it.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField]
		private Color m_Color = new Color(1f, 1f, 1f, 1f);

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform
		{
			get
			{
				// UI components live on a RectTransform, which replaces the plain one.
				if (!(transform is RectTransform))
				{
					gameObject.AddComponent<RectTransform>();
				}
				return (RectTransform)transform;
			}
		}

		public Rect GetPixelAdjustedRect()
		{
			return rectTransform.rect;
		}

		// What the canvas does on a rebuild: a fresh mesh filled by OnPopulateMesh.
		internal void Rebuild(VertexHelper vh)
		{
			vh.Clear();
			OnPopulateMesh(vh);
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = GetPixelAdjustedRect();
			Color32 color32 = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.x, r.y), color32, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.x, r.y + r.height), color32, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.x + r.width, r.y + r.height), color32, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.x + r.width, r.y), color32, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
	}
}
