/*
 * Holds the main camera and the cameras under it at a fixed aspect by shrinking their viewport
 * rects to a centered area. A solid-color camera fills the leftover bars. Start computes the
 * target ratio, applies the rect and builds the fill camera. Update reapplies the rect when the
 * main camera's aspect drifts from the target, and finds the main camera again if it is lost.
 */
using UnityEngine;

public class CameraAspectFixer : MonoBehaviour
{
    private float aspectRate;

    private Camera mainCamera;
    private Camera[] subCameras;

    [SerializeField]
    private Vector2 aspect = new Vector2(16, 9);
    [SerializeField]
    private Color backFillColor = Color.black;
    private Camera backfillCamera;

    private void Awake()
    {
        mainCamera = Camera.main;
        // GetComponentsInChildren also returns the main camera's own component, so the main camera
        // is in subCameras too.
        subCameras = mainCamera.GetComponentsInChildren<Camera>();
    }

    private void Start()
    {
        aspectRate = (float)aspect.x / aspect.y;

        UpdateScreenRate();
        CrateBackFillCamera();
    }

    private void CrateBackFillCamera()
    {
        //既に作成していたら作成しない
        if (backfillCamera != null) return;

        var go = new GameObject("BackFillCamera");
        backfillCamera = go.AddComponent<Camera>();

        // At depth -99 with an empty culling mask, this camera draws first and renders nothing but
        // a clear to backFillColor, which shows in the bars outside the other cameras' rects.
        backfillCamera.depth = -99.0f;
        backfillCamera.fieldOfView = 1;
        backfillCamera.farClipPlane = 1.1f;
        backfillCamera.nearClipPlane = 1.0f;
        backfillCamera.cullingMask = 0;
        backfillCamera.depthTextureMode = DepthTextureMode.None;
        backfillCamera.backgroundColor = backFillColor;
        backfillCamera.renderingPath = RenderingPath.VertexLit;
        backfillCamera.clearFlags = CameraClearFlags.SolidColor;
        backfillCamera.useOcclusionCulling = false;

        backfillCamera.transform.parent = transform;
    }

    private void Update()
    {
        if (mainCamera == null) {
            mainCamera = Camera.main;
            // After a new main camera is found, the rect is adjusted from the next frame on.
            subCameras = null;

            if (mainCamera != null)
                subCameras = mainCamera.GetComponentsInChildren<Camera>();

            return;
        }

        // Returns early when the aspect already equals the target ratio; only a mismatch, such as
        // after a window resize, reapplies the rect.
        if (IsChangeAspect()) return;

        UpdateScreenRate();
        // ResetAspect makes each camera derive its aspect from its new rect again.
        mainCamera.ResetAspect();

        if (subCameras != null) {
            foreach (var cam in subCameras) {
                cam.ResetAspect();
            }
        }
    }

    private void UpdateScreenRate()
    {
        float targetAspect = aspect.y / aspect.x;
        float currentAspect = (float)Screen.height / Screen.width;

        // Both ratios are height over width. For 16:9 on 2560x1080, target 0.5625 exceeds
        // 0.421875, so size 0.75 gives rect (0.125,0,0.75,1) with side bars. On 1920x1200 the
        // ratio is 0.625, so size 0.9 gives rect (0,0.05,1,0.9) with top and bottom bars.
        if (targetAspect > currentAspect) {
            float size = currentAspect / targetAspect;
            mainCamera.rect = new Rect((1 - size) * 0.5f, 0, size, 1);

            if (subCameras != null) {
                foreach (var cam in subCameras) {
                    cam.rect = mainCamera.rect;
                }
            }
        }
        else {
            float size = targetAspect / currentAspect;
            mainCamera.rect = new Rect(0, (1 - size) * 0.5f, 1, size);

            if (subCameras != null) {
                foreach (var cam in subCameras) {
                    cam.rect = mainCamera.rect;
                }
            }
        }
    }

    private bool IsChangeAspect()
    {
        //現在のアスペクト比が同じなら変更しない
        return mainCamera.aspect == aspectRate;
    }
}
