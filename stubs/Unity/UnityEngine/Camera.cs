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
				GameObject go = GameObject.FindWithTag("MainCamera");
				Camera cam = go == null ? null : go.GetComponent<Camera>();
				return cam != null && cam.enabled ? cam : null;
			}
		}
	}
}
