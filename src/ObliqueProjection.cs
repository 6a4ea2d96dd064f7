/*
 * Gives the attached camera an orthographic projection with an oblique shear along depth. The
 * matrix is built when the component is enabled, in edit mode too, and the camera's default
 * projection is restored on disable.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ObliqueProjection : MonoBehaviour
{

    public float zOffset;
    public float angle = 45.0f;
    public float zScale = 0.5f;

    public float horizObl = 0.0f;
    public float vertObl = 0.0f;

    private Camera refCamera;
    private Camera CameraSelf
    {
        get
        {
            if (refCamera == null)
                refCamera = GetComponent<Camera>();
            return refCamera;
        }
    }

    /// <summary>
    /// Changes to the public fields take effect only when Apply runs again, for example on
    /// re-enable.
    /// </summary>
    public void Apply()
    {
        CameraSelf.orthographic = true;
        float size = CameraSelf.orthographicSize;
        float horz = size * CameraSelf.aspect;
        Matrix4x4 m = Matrix4x4.Ortho(-horz, 
                                     horz, 
                                     -size, 
                                     size, 
                                      CameraSelf.nearClipPlane, 
                                      CameraSelf.farClipPlane);
        // Depth shifts x by z*sin(-angle) and y by -z*cos(-angle). With size 5, zScale 0.5 and
        // angle 45, z is 0.1 and both entries are about -0.0707.
        float z = zScale / size;
        m[0, 2] = z * Mathf.Sin(Mathf.Deg2Rad * -angle );
        m[1, 2] = -z * Mathf.Cos(Mathf.Deg2Rad * -angle);
        // The translation equals minus the shear times zOffset, so points at depth zOffset are not
        // shifted and only points nearer or farther are offset.
        m[0, 3] = -zOffset * m[0, 2];
        m[1, 3] = -zOffset * m[1, 2];
        CameraSelf.projectionMatrix =  m;

    }

    void OnEnable()
    {
        Apply();
    }

    void OnDisable()
    {
        CameraSelf.ResetProjectionMatrix();
    }
}
