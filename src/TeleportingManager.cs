using UnityEngine;

// Where the Teleporters reappear (level_6, tag TeleportingManager): points on the ground around the house and
// points on the roof, set in the scene.
public class TeleportingManager : MonoBehaviour {
	public Transform[] teleportPoints;
	public Transform[] roofTeleportPoints;

	public Vector3 GetARoofTeleportPosition() {
		// The upper bound is exclusive. Needs at least one roof point.
		return roofTeleportPoints[Random.Range(0, roofTeleportPoints.Length)].position;
	}

	// any ground point but the one nearest to where the teleporter vanished (needs two points at least)
	public Vector3 GetATeleportPosition(Vector3 fromPosition) {
		int nearest = 0;
		for (int i = 1; i < teleportPoints.Length; i++) {
			if ((teleportPoints[i].position - fromPosition).sqrMagnitude < (teleportPoints[nearest].position - fromPosition).sqrMagnitude) {
				nearest = i;
			}
		}

		// Draws from one fewer point and skips the nearest, so every other point is equally
		// likely. With 4 points and the nearest at 1, a draw of 0, 1 or 2 gives 0, 2 or 3.
		int chosen = Random.Range(0, teleportPoints.Length - 1);
		if (chosen >= nearest) {
			chosen++;
		}
		return teleportPoints[chosen].position;
	}
}
