using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Replaces the Image mesh with one quad whose four corners are shifted horizontally by a, b, c and
/// d, so the sprite is skewed rather than rectangular.
/// </summary>
[ExecuteInEditMode]
public class ShearImage : Image
{
	public float a;	// First Vertex offset; lower-left
	public float b;	// Second Vertex offset; upper-left
	public float c;	// Third Vertex offset; upper-right
	public float d;	// Fourth Vertex offset; lower-right

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		base.OnPopulateMesh(vh);

		var r = GetPixelAdjustedRect();

		var v = new Vector4(
			r.x,
			r.y,
			r.x + r.width,
			r.y + r.height);

		var col = (Color32)color;

		// The base mesh is built first and then cleared, so only the four shifted corners below
		// are drawn; UVs always span the full 0..1 range, whatever the image type.
		vh.Clear();

		vh.AddVert(new Vector3(v.x + a, v.y), col, new Vector2(0f, 0f));
		vh.AddVert(new Vector3(v.x + b, v.w), col, new Vector2(0f, 1f));
		vh.AddVert(new Vector3(v.z + c, v.w), col, new Vector2(1f, 1f));
		vh.AddVert(new Vector3(v.z + d, v.y), col, new Vector2(1f, 0f));

		// Vertex order is lower-left, upper-left, upper-right, lower-right, so these two triangles
		// cover the quad with the same winding.
		vh.AddTriangle(0, 1, 2);
		vh.AddTriangle(2, 3, 0);
	}
}
