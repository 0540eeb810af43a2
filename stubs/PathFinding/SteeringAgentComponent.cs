// Stands in for the path-finding package's steering agent: it holds the velocity that its navigation agent wants
// the character to move at (m_wantedVelocity, at most m_maxSpeed); the game moves the character itself.
using UnityEngine;

public class SteeringAgentComponent : MonoBehaviour
{
	public float m_maxSpeed = 1.0f;
	public Vector3 m_wantedVelocity = Vector3.zero;
}
