// Stand-in for Unity's Camera.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField]
		private float m_FieldOfView = 60f;

		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		// The enabled camera of the active object tagged MainCamera, or null.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.s_all)
				{
					if (go.tag != "MainCamera" || go.m_destroyed || !go.activeInHierarchy)
					{
						continue;
					}
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
					{
						return cam;
					}
				}
				return null;
			}
		}
	}
}
