/*
 * Draws a wire sphere of the set color and radius at this object's position in the Scene view.
 */
using UnityEngine;

public class PointGizmoDrawer : MonoBehaviour {
    public Color gizmoColor = Color.white;
    public float radius = 0.2f;

    private void OnDrawGizmos()
    {
        Gizmos.color = gizmoColor;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
