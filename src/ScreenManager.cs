/*
 * Keeps the game view at a fixed aspect ratio by shrinking the main camera's viewport, and those
 * of cameras under it, into a centered band. A camera behind everything clears the bars to one
 * color. Start applies the ratio, Update applies it again whenever the camera aspect drifts, and
 * static helpers set the window resolution.
 */
using UnityEngine;
using ZalneLia.Foundation;

public class ScreenManager : ZLSingletonBehaviour<ScreenManager>
{
    [SerializeField]
    Vector2 aspect = new Vector2(16f, 9f);
    [SerializeField]
    Color backFillColor = Color.black;
    
    float aspectRate;
    Camera mainCamera;
    Camera[] subCameras;
    Camera backfillCamera;

    /// <summary>
    /// GetComponentsInChildren also returns the camera on the main camera's own object, so
    /// subCameras includes mainCamera.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        mainCamera = Camera.main;
        if (mainCamera != null) {
            subCameras = mainCamera.GetComponentsInChildren<Camera>();
        }
    }
    
    // Start is called before the first frame update
    void Start()
    {
        aspectRate = this.aspect.x / this.aspect.y;
        UpdateScreenRate();
        
        CrateBackFillCamera();
    }
    
    /// <summary>
    /// Depth -99 makes it render before the other cameras, and culling mask 0 means it draws no
    /// objects, only a clear to backFillColor that shows in the bars.
    /// </summary>
    void CrateBackFillCamera() {
        if (backfillCamera != null) return;
        
        var g = new GameObject("BackFillCamera");
        backfillCamera = g.AddComponent<Camera>();
        backfillCamera.depth = -99f;
        backfillCamera.fieldOfView = 1.0f;
        backfillCamera.farClipPlane = 1.1f;
        backfillCamera.nearClipPlane = 1f;
        backfillCamera.cullingMask = 0;
        backfillCamera.depthTextureMode = DepthTextureMode.None;
        backfillCamera.backgroundColor = backFillColor;
        backfillCamera.renderingPath = RenderingPath.Forward;
        backfillCamera.clearFlags = CameraClearFlags.SolidColor;
        backfillCamera.useOcclusionCulling = false;
        backfillCamera.transform.parent = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // The camera and its child cameras are looked up again each frame until Camera.main
        // returns one.
        if (mainCamera == null) {
            mainCamera = Camera.main;
            
            subCameras = null;
            if (mainCamera != null) {
                subCameras = mainCamera.GetComponentsInChildren<Camera>();
            }
        }
        
        // Exact float comparison: no work is done while the camera aspect equals the target, and
        // any change in window size makes it differ again.
        if (mainCamera == null || IsStableAspect()) return;
        
        UpdateScreenRate();
        // ResetAspect makes each camera recompute its aspect instead of keeping the old value.
        mainCamera.ResetAspect();
        if (subCameras != null) {
            foreach (var c in subCameras) {
                c.ResetAspect();
            }
        }
    }

    void UpdateScreenRate() {
        float targetAspect = aspect.y / aspect.x;
        
        var windowAspect = (float)Screen.height / Screen.width;
        // Worked example with 16:9, target 0.5625: a 2560x1080 window gives 0.421875, so
        // scaleWidth 0.75 and x 0.125 with bars left and right; 1920x1200 gives 0.625, so
        // scaleHeight 0.9 and y 0.05 with bars top and bottom.
        if (targetAspect > windowAspect) {
            //高解像度
            float scaleWidth = windowAspect / targetAspect;
            mainCamera.rect = new Rect((1.0f - scaleWidth) * 0.5f, 0f, scaleWidth, 1f);
            
            if (subCameras != null) {
                foreach (var c in subCameras) {
                    c.rect = mainCamera.rect;
                }
            }
        }
        else {
            //低解像度
            float scaleHeight = targetAspect / windowAspect;
            mainCamera.rect = new Rect(0f, (1.0f - scaleHeight) * 0.5f, 1f, scaleHeight);
            
            if (subCameras != null) {
                foreach (var c in subCameras) {
                    c.rect = mainCamera.rect;
                }
            }
        }
    }
    
    /// <summary>
    /// 最新のカメラアス比と現在のアスペクト比が同じかどうかをboolで返します
    /// </summary>
    /// <returns></returns>
    bool IsStableAspect() {
        return mainCamera.aspect == this.aspectRate;
    }
    
    /// <summary>
    /// 最大解像度（1920:1080）にしてフルスクリーンかどうかのみ設定
    /// </summary>
    /// <param name="isFullScreen">Is full screen.</param>
    public static void SetScreenResolution(bool isFullScreen) {
        Screen.SetResolution(AppDefine.DefaultScreenWidth, AppDefine.DefaultScreenHeight, isFullScreen);
    }

    public static void SetScreenResolution(AppDefine.ScreenResolution resolution, bool isFullScreen) {
        var r = AppDefine.GetResolutionSize(resolution);
        Screen.SetResolution(r.x, r.y, isFullScreen);
    }
}
