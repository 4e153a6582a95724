// Stand-in for Unity's Renderer and Material (texture offset and scale only).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private Material m_Material;

		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
				}
				return m_Material;
			}
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		/// <summary>
		/// Takes no shader or source material, unlike Unity's Material constructors; all texture
		/// offsets and scales start unset.
		/// </summary>
		internal Material()
		{
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			m_Offsets[name] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 value;
			m_Offsets.TryGetValue(name, out value);
			return value;
		}

		public void SetTextureScale(string name, Vector2 value)
		{
			m_Scales[name] = value;
		}

		public Vector2 GetTextureScale(string name)
		{
			Vector2 value;
			return m_Scales.TryGetValue(name, out value) ? value : new Vector2(1f, 1f);
		}
	}
}
