/*
 * Blends the camera from a saved start pose toward its current pose over time, letting one abrupt
 * camera move happen gradually. StartInterpolation stores the start pose and arms the blend, and
 * FixedUpdate advances it until it is done.
 */
using UnityEngine;

public class CameraInterpolator : MonoBehaviour 
{
	private Vector3 startPosition;
	private Quaternion startRotation;
	private float interpSpeed;

	/// <summary>
	/// A negative value means no interpolation is running.
	/// </summary>
	private float lerpTime = -1f;
	
	public void StartInterpolation(Vector3 _startPosition, Quaternion _startRotation, float _interpSpeed)
	{
		startPosition = _startPosition;
		startRotation = _startRotation;

		lerpTime = 0f;

		interpSpeed = _interpSpeed;
	}

	void ResetRace()
	{
		lerpTime = -1f;
	}

	void OnReset()
	{
		lerpTime = -1f;
	}

	void FixedUpdate()
	{
		if(lerpTime < 0f) return;

		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		
		// For example, with interpSpeed 2 and a delta of 0.02, the factor grows by 0.04 per step
		// and reaches 1 after 25 steps.
		lerpTime += deltaTime * interpSpeed;
		lerpTime = Mathf.Clamp(lerpTime, 0f, 1f);

		// Blends from the start pose toward whatever pose the transform has at this step. At
		// factor 1 the current pose is kept and the blend ends.
		transform.rotation = Quaternion.Lerp(startRotation, transform.rotation, lerpTime);
		transform.position = Vector3.Lerp(startPosition, transform.position, lerpTime);

		if(lerpTime >= 1f)
		{
			lerpTime = -1f;
		}
	}
}
