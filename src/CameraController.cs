/*
 * Picks one camera zoom factor from the target resolution when the camera controller wakes, stores
 * it in the shared static CameraConfig, and applies it to every listed tk2d camera. CameraConfig
 * holds the zoom and pixels-per-meter and derives the screen size in world units from them, so
 * those sizes change whenever the zoom is set.
 */
using RC;
using RC.UI;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;


public static class CameraConfig
{
    /// <summary>
    /// Event for change zoom factor: deactive/active pause menu.
    /// </summary>
    public static event Action OnCameraZoomFactorChanged = () => { };

    public static float PixelsPerMeter = 50;
    private static float cameraZoomFactorCache = 1;
    public static float CameraZoomFactor
    {
        get { return cameraZoomFactorCache; }
        // Every assignment raises OnCameraZoomFactorChanged, even when the value is unchanged, and
        // Awake may assign it several times in a row.
        set 
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("CameraConfig.set_CameraZoomFactor : change old value: " + cameraZoomFactorCache + " to new value: " + value + " in game state: " + CoreData.gameState);
            cameraZoomFactorCache = value;
            OnCameraZoomFactorChanged();
        }
    }

    public static float ScreenWidth { get { return tk2dCamera.Instance.TargetResolution.x; } }
    public static float ScreenHeight { get { return tk2dCamera.Instance.TargetResolution.y; } }
    /// <summary>
    /// Visible width in world units, e.g. 1920 / (50 * 1.7) ≈ 22.6.
    /// </summary>
    public static float ScreenWidthPerUnits { get { return ScreenWidth / (PixelsPerMeter * CameraZoomFactor); } }
    public static float ScreenHeightPerUnits { get { return ScreenHeight / (PixelsPerMeter * CameraZoomFactor); } }
    public static Vector3 GetDeviceOffset { get { return Vector3.zero; } }
}

public class CameraController : MonoBehaviour
{
    public tk2dCamera[] allCam;

    void Awake()
    {
        float ratioPerUnits;
        // Long side over short side, so portrait and landscape give the same ratio.
        ratioPerUnits = CameraConfig.ScreenHeight < CameraConfig.ScreenWidth ?
          CameraConfig.ScreenWidth / CameraConfig.ScreenHeight : CameraConfig.ScreenHeight / CameraConfig.ScreenWidth;
        
        // Wide screens scale so the smaller of the height and width / 1.5 maps to 640 pixels:
        // 1920x1080 gives min(1080, 1280) / 640 ≈ 1.69, rounded below to 1.7.
        if (ratioPerUnits >= 1.5f)
        {
            // fix of camera zoom factor with sdhd
            CameraConfig.CameraZoomFactor = Mathf.Min(CameraConfig.ScreenHeight, CameraConfig.ScreenWidth / 1.5f) / 640f;
        }
        else 
        {
            // Heights from 640 to 1023 set nothing here, leaving the zoom as it was.
            if (CameraConfig.ScreenHeight >= 1024)
            {
                CameraConfig.CameraZoomFactor = 2;
            }
            if (CameraConfig.ScreenHeight < 640)
            {
                CameraConfig.CameraZoomFactor = 0.5f;
            }
        }
        // dirty hack for splash
        Scene currentScene = SceneManager.GetActiveScene();
        if (currentScene.name.Equals(SceneSwitcher.Scene.MainLoader.ToString()))
        {
            if (CameraConfig.ScreenHeight >= 1120)
            {
                if (CameraConfig.CameraZoomFactor < 2.2) CameraConfig.CameraZoomFactor = 2.2f; 
            }
            else if (CameraConfig.ScreenHeight >= 1024)
            {
                if (CameraConfig.CameraZoomFactor < 2.0) CameraConfig.CameraZoomFactor = 2;
            }
        }
        // Rounded to one decimal before use, so cameras get 1.7 rather than 1.6875.
        CameraConfig.CameraZoomFactor = (float)Math.Round(CameraConfig.CameraZoomFactor, 1);

        if (SplashDevMenu.isLogDebugInfo) Debug.Log("CameraController.Awake : ScreenRezolution: " + "ScreenHeight: " + CameraConfig.ScreenHeight + " ScreenWidth: " + CameraConfig.ScreenWidth + " deviceModel: " + SystemInfo.deviceModel
          + " CameraConfig.CameraZoomFactor: " + CameraConfig.CameraZoomFactor + " scene: " + SceneManager.GetActiveScene().name);

        foreach (tk2dCamera camera in allCam)
        {
            camera.ZoomFactor = CameraConfig.CameraZoomFactor;
            if (camera.name.Contains("BackgroundCamera"))
            {
                camera.ZoomFactor *= 2;
            }
        }
    }
}
