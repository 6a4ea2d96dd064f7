/*
 * Makes this button group follow a given RectTransform through a PositionConstraint on the same
 * GameObject. SetConstaint replaces the current source with the parent at full weight and sets the
 * offset. ResetOffset moves the group relative to that parent, and UnsetConstaint detaches it and
 * disables the constraint.
 */
using UnityEngine;
using UnityEngine.Animations;

public class StampControlButtonGroup : BaseView {

    private PositionConstraint posConstraint;

    /// <summary>
    /// Fetches the PositionConstraint on first access and caches it, so the component must already
    /// be on this GameObject.
    /// </summary>
    private PositionConstraint PosConstraint {
        get {
            if (posConstraint == null) {
                posConstraint = GetComponent<PositionConstraint>();
            }
            return posConstraint;
        }
    }

    private ConstraintSource m_ConstraintSource;
    
    public void SetConstaint(RectTransform parent, Vector3 offset) {
        // Removes the old source first, so repeated calls keep a single source.
        if(PosConstraint.sourceCount > 0) {
            UnsetConstaint();
        }

        m_ConstraintSource.sourceTransform = parent;
        m_ConstraintSource.weight = 1f;
        PosConstraint.AddSource(m_ConstraintSource);
        PosConstraint.translationOffset = offset;
        PosConstraint.enabled = true;
    }

    public void ResetOffset(Vector3 offset) {
        PosConstraint.translationOffset = offset;
    }

    public void UnsetConstaint() {
        if (PosConstraint.sourceCount <= 0) return;

        // Removes the source at index 0, the one SetConstaint added; with no source the method
        // returns early.
        PosConstraint.RemoveSource(0);
        PosConstraint.enabled = false;
        m_ConstraintSource.sourceTransform = null;
    }
}
