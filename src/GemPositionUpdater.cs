/*
 * Keeps an edge-of-screen radar marker, a MovieClip on the interface stage, pointing toward this
 * object when it is outside the camera view. OnLevelStarted looks up the interface, game manager
 * and camera and builds the marker. OnNewSpawn re-adds the marker and turns tracking on.
 * OnGemFree, OnExitGame and OnPlayerDead take it off the stage and turn tracking off. While
 * tracking, Update projects the world position to the screen every frame and places the marker
 * clamped inside the screen.
 */
using pumpkin.display;
using UnityEngine;

public class GemPositionUpdater : MonoBehaviour
{
    protected Vector3 screenPosition;
    protected Camera mainCamera;

    protected MovieClip mcSideRadar;
    protected MovieClip mcSideRadarColors;
    protected AS2_Interface interfaces;
    protected Stage stage;
    protected AS2_GameManager gameManager;
    protected bool canShowGlow;
    protected float rightLimitX;
    protected float leftLimitX;
    protected float bottomLimitY;
    /// <summary>
    /// Turns on the per-frame marker placement in Update.
    /// </summary>
    void GemInFieldOfView()
    {
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;
        canShowGlow = true;
    }
    void OnExitGame()
    {
        stage.removeChild(mcSideRadar);
        canShowGlow = false;
    }
    
    void OnGemFree(int spawnIdx)
    {
        stage.removeChild(mcSideRadar);
        canShowGlow = false;
    }

    void OnNewSpawn(int spawnIdx)
    {

        // Reuses the clip if InitRadar already built it, otherwise builds it now, so mcSideRadar
        // is set before the lines below.
        if (mcSideRadar != null)
        {
            stage.addChild(mcSideRadar);
        }
        else
        {
            InitRadar();
        }
        // Tags the clip with the spawner index of the gem it now tracks.
        mcSideRadar.userData = spawnIdx;
        mcSideRadar.gotoAndStop("diamond");
        GemInFieldOfView();
    }

    void OnPlayerDead()
    {
        stage.removeChild(mcSideRadar);
        mcSideRadar.visible = false;
        canShowGlow = false;
    }

    private void InitRadar()
    {
        stage = interfaces.currentStage;
        mcSideRadar = new MovieClip(interfaces.PathSWF + "mcSideRadarClass");
        // Starts hidden; Update shows it only when the target is off screen.
        mcSideRadar.visible = false;
        mcSideRadarColors = mcSideRadar.getChildByName<MovieClip>("mcSideRadarColors");
        mcSideRadarColors.gotoAndStop("diamond");
        mcSideRadar.alpha = 0.7f;
        stage.addChild(mcSideRadar);
    }
    void OnLevelStarted()
    {

        interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        InitRadar();

    }

    void Start()
    {
        interfaces = GameObject.FindGameObjectWithTag("Interface").GetComponent<AS2_Interface>();
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<AS2_GameManager>();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

    }

    void Update()
    {
        if (!canShowGlow)
            return;
        if (interfaces.mcGlowParent == null)
        {
            return;
        }
        // WorldToScreenPoint measures y from the bottom of the screen, and the Screen.height - y
        // flips below convert it for stage placement.
        screenPosition = mainCamera.WorldToScreenPoint(gameObject.transform.position);

        var isOutOfHRange = screenPosition.x > Screen.width || screenPosition.x < 0;
        var isOutOfVRange = screenPosition.y > Screen.height || screenPosition.y < 0;

        // The marker is shown only when the target is off screen on either axis.
        mcSideRadar.visible = isOutOfHRange || isOutOfVRange;

        if (isOutOfHRange)
        {
            mcSideRadar.rotation = 0f;
            // x is held 20 px inside each edge; with a width of 1024, a projected x of 1500
            // becomes 1004.
            mcSideRadar.x = Mathf.Clamp(screenPosition.x, 20, Screen.width - 20);
            mcSideRadar.y = Screen.height - screenPosition.y;
        }
        // When both axes are out of range this branch runs second, so its clamped y replaces the
        // unclamped one set above.
        if (isOutOfVRange)
        {
            mcSideRadar.x = Mathf.Clamp(screenPosition.x, 20, Screen.width - 20);
            mcSideRadar.y = Mathf.Clamp(Screen.height - screenPosition.y, 0, Screen.height);
        }


    }
}
