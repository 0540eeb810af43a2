using System;
using UnityEngine;

// On the MainCamera: keeps the camera at the offset the scene gave it from the player (the camera manager's
// following state runs OnFollowCharacterExec), and shakes it on StartShakeCamera.
public class FollowCharacter : MonoBehaviour
{
	[Serializable]
	public class ShakeData
	{
		public float duration;
		public float noise;
		public float smoothTime;

		public ShakeData(float _duration, float _noise, float _smoothTime)
		{
			duration = _duration;
			noise = _noise;
			smoothTime = _smoothTime;
		}
	}

	protected Transform playerTr;
	protected Vector3 offset;

	protected ShakeData shake;
	protected float shakeEndTime;
	protected float shakeSmoothTime;
	protected Vector3 shakeOffset = Vector3.zero;

	void Awake()
	{
		playerTr = GameObject.FindGameObjectWithTag("Player").transform;
		// the offset is read once from the scene's placement; an object tagged Player must exist
		// by Awake
		offset = transform.position - playerTr.position;
	}

	void StartShakeCamera(ShakeData data)
	{
		shake = data;
		shakeSmoothTime = data.smoothTime;
		// a new shake replaces a running one and restarts its timer
		shakeEndTime = TimeManager.Instance.MasterSource.TotalTime + data.duration;
	}

	void Update()
	{
		float time = TimeManager.Instance.MasterSource.TotalTime;
		float dt = TimeManager.Instance.MasterSource.DeltaTime;

		// each frame the camera eases toward a random point around its place, in a radius that fades out over the
		// shake's duration; then it eases back
		Vector3 target = Vector3.zero;
		if (shake != null)
		{
			if (time < shakeEndTime && shake.duration > 0f)
				target = UnityEngine.Random.insideUnitSphere * shake.noise * (shakeEndTime - time) / shake.duration;
			else
				shake = null;
		}
		// the easing speed is dt over smoothTime, and zero snaps at once; after a shake ends its
		// smoothTime still sets how fast the camera eases back
		shakeOffset = Vector3.Lerp(shakeOffset, target, shakeSmoothTime > 0f ? dt / shakeSmoothTime : 1f);
	}

	protected void OnFollowCharacterExec(float time)
	{
		// the shake shows only while the following state calls this
		transform.position = playerTr.position + offset + shakeOffset;
	}
}
