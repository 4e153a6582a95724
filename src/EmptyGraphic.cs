using UnityEngine.UI;

using UnityEngine;

//Extremely basic graphic type that does literally nothing, to replace warnings like "Ignore alpha agreements for following child graphics" and "Button has two or more graphics".
public class EmptyGraphic : Graphic
{
	/// <summary>
	/// Clearing the mesh means nothing is drawn, but the graphic can still be a raycast target.
	/// </summary>
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
	}
}
