using UnityEngine;

/// <summary>
/// The Brick Wall card: puts a wall at the team's wall anchor in front of its goal.
/// </summary>
public class TCBrickwall : TacticalCardLogic
{
	[SerializeField] private GameObject m_brickWallPrefab;
	[SerializeField] private Transform m_wallAnchor;

	public void CreateBrickWall()
	{
		Instantiate(m_brickWallPrefab, m_wallAnchor);
	}
}
