// Stands in for the path-finding package's navigation agent: straight-line steering on the ground plane (XZ),
// with no path search, toward a position or an object (followed where it moves). It sets its steering agent's
// m_wantedVelocity at m_maxSpeed; within the requested distance it stops and sends OnSteeringRequestSucceeded.
using UnityEngine;

public class NavigationAgentComponent : MonoBehaviour
{
	protected SteeringAgentComponent steeringAgent;
	protected bool hasRequest;
	protected GameObject targetObject;
	protected Vector3 targetPosition;
	protected float arrivalDistance;

	public void MoveToPosition(Vector3 position, float distance)
	{
		targetObject = null;
		targetPosition = position;
		arrivalDistance = distance;
		hasRequest = true;
	}

	public void MoveToGameObject(GameObject target, float distance)
	{
		targetObject = target;
		arrivalDistance = distance;
		hasRequest = true;
	}

	public void CancelActiveRequest()
	{
		hasRequest = false;
		targetObject = null;
		steeringAgent.m_wantedVelocity = Vector3.zero;
	}

	void Awake()
	{
		steeringAgent = GetComponent<SteeringAgentComponent>();
	}

	void Update()
	{
		if (!hasRequest)
			return;

		// an object that is gone leaves its last position as the target
		if (targetObject != null)
			targetPosition = targetObject.transform.position;

		Vector3 toTarget = targetPosition - transform.position;
		toTarget.y = 0.0f;

		if (toTarget.magnitude <= arrivalDistance)
		{
			CancelActiveRequest();
			SendMessage("OnSteeringRequestSucceeded", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			steeringAgent.m_wantedVelocity = toTarget.normalized * steeringAgent.m_maxSpeed;
		}
	}
}
