// Stands in for the path-finding package's obstacle grid (on PathGrid): the stand-in steers in straight lines,
// so there is no grid of obstacles to mark when the props move.
using UnityEngine;

public class ObstacleGridComponent : MonoBehaviour
{
	public void Rasterize()
	{
	}
}
