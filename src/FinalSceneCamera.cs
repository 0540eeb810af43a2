/*
 * Runs the final-scene camera shot through Enter, Exec and Exit state callbacks. Enter slows the
 * master time and the physics step and frames the camera on the NPC set through OnSetFinalNpcTr.
 * It also queues three interpolated time effects. Exec announces OnFinalSceneFinished once the
 * scene's duration has passed. Exit restores the time settings and clears the effects.
 */
using UnityEngine;

[AddComponentMenu("SaloonBrawl_2/Camera/FinalSceneCamera")]
public class FinalSceneCamera : MonoBehaviour 
{
	public float lookAtDelta;
	public float positionForwardDelta;
	public float positionSideDelta;

	protected GameObject player;
	protected InterpolatedTimeEffects interpTimeEffects;

	protected float prevFixedDeltaTime;

	protected float slowDownTimeDuration = 0.2f;
	protected float slowMotionDuration = 1f;
	protected float speedUpTimeDuration = 0.4f;

	protected float cameraDistance = 2f;

	protected Transform lastNpcTr;

	private float startTime;
	private float finalSceneDuration;

	void Awake()
	{
		startTime = 0f;
		finalSceneDuration = 0.9f;

		player = GameObject.FindGameObjectWithTag("Player");
		interpTimeEffects = gameObject.GetComponent<InterpolatedTimeEffects>();
	}

	protected void OnFinalSceneCameraEnter(float time)
	{
		startTime = TimeManager.Instance.MasterSource.TotalTime;
		// Saved here so that Exit can restore it. Exit therefore relies on Enter having run first.
		prevFixedDeltaTime = Time.fixedDeltaTime;
		
		TimeManager.Instance.MasterSource.TimeMultiplier = 0.8f;
		Time.fixedDeltaTime *= 0.8f;
		
		// Replaces the 0.9 set in Awake, so each final scene lasts 1.2 seconds of master time.
		finalSceneDuration = 1.2f;
		
		StartFinalScene();
	}
	
	protected void OnFinalSceneCameraExec(float time)
	{
		if(TimeManager.Instance.MasterSource.TotalTime >= startTime + finalSceneDuration)
		{
			// Sent on every Exec call after the duration has passed, not just once.
			gameObject.SendMessage("OnFinalSceneFinished");
		}
	}

	protected void OnFinalSceneCameraExit(float time)
	{
		TimeManager.Instance.MasterSource.TimeMultiplier = 1f;
		Time.fixedDeltaTime = prevFixedDeltaTime;
		
		interpTimeEffects.RemoveAllInterpEffects();
	}

	protected void StartFinalScene()
	{
		PlaceCamera();

		// Three effects with durations 0.2, 1 and 0.4 seconds. Each one's second value equals the
		// previous one's third, so they chain 0.8 → 0.1 → 0.1 → 1.2.
		interpTimeEffects.AddInterpEffect(slowDownTimeDuration, 0.8f, 0.1f);
		interpTimeEffects.AddInterpEffect(slowMotionDuration, 0.1f, 0.1f);
		interpTimeEffects.AddInterpEffect(speedUpTimeDuration, 0.1f, 1.2f);
	}

	protected void AddBackWallToScene()
	{
		GameObject safeScene = GameObject.FindGameObjectWithTag("SafeScene");
		if(safeScene == null)
		{
			return;
		}

		safeScene.renderer.enabled = true;
	}

	void OnSetFinalNpcTr(Transform tr)
	{
		lastNpcTr = tr;
	}

	protected void PlaceCamera()
	{
		// Requires lastNpcTr to be set beforehand. The camera sits 0.6 up and 4 back in the NPC's
		// local space, looking at a point 0.5 ahead and 0.15 up.
		transform.position = lastNpcTr.TransformPoint(new Vector3(0f, 0.6f, -4f));
		transform.LookAt(lastNpcTr.TransformPoint(new Vector3(0f, 0.15f, 0.5f)));
	}
}
