/*
 * Draws this camera's view volume in the Scene view, as a box when it is orthographic and as a
 * frustum otherwise, then restores the previous gizmo color and matrix.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CameraGizmoDrawer : MonoBehaviour
{
    public Color gizmosColor = Color.cyan;

    private void OnDrawGizmos()
    {
        var camera = GetComponent<Camera>();
        float fov = camera.fieldOfView;
        float orthographicSize = camera.orthographicSize;
        float farClipPlane = camera.farClipPlane;
        float nearClipPlane = camera.nearClipPlane;
        float aspect = camera.aspect;
        var color = Gizmos.color;

        Gizmos.color = gizmosColor;
        var matrix = Gizmos.matrix;
        // Scaling gizmo space by the aspect on x stretches the frustum, drawn with aspect 1, and
        // the square box to the camera's real proportions.
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(aspect, 1.0f, 1.0f));

        if (camera.orthographic) {
            Gizmos.DrawWireCube(new Vector3(0.0f, 0.0f, (farClipPlane - nearClipPlane) / 2.0f + nearClipPlane), new Vector3(orthographicSize * 2.0f, orthographicSize * 2.0f, farClipPlane - nearClipPlane));
        }
        else {
            Gizmos.DrawFrustum(Vector3.zero, fov, farClipPlane, nearClipPlane, 1.0f);
        }

        Gizmos.color = color;
        Gizmos.matrix = matrix;
    }
}
