/*
 * Enables or disables the face-change and costume-change buttons, and makes this group follow a
 * given RectTransform through a PositionConstraint on the same GameObject. SetConstaint first
 * removes any existing source, then adds the parent with full weight and the offset. ResetOffset
 * moves the group relative to that parent, and UnsetConstaint detaches it.
 */
using UnityEngine;
using UnityEngine.Animations;

public class CharacterControlButtonGroup : BaseView {
    [SerializeField]
    private ImageButton btnChangeFace;

    [SerializeField]
    private ImageButton btnChangeCostume;

    public bool IsBtnChangeCostumeEnable => btnChangeCostume.IsEnable;

    private PositionConstraint posConstraint;

    /// <summary>
    /// Looks up the PositionConstraint once, on first use, and reuses it afterwards, so the
    /// component must be on this GameObject before any constraint method runs.
    /// </summary>
    private PositionConstraint PosConstraint {
        get {
            if (posConstraint == null) {
                posConstraint = GetComponent<PositionConstraint>();
            }
            return posConstraint;
        }
    }

    /// <summary>
    /// Struct kept as a field; SetConstaint fills it and passes a copy to AddSource.
    /// </summary>
    private ConstraintSource m_ConstraintSource;

    public void SetEnableChangeFace(bool enable) {
        btnChangeFace.IsEnable = enable;
    }

    public void SetEnableChangeCostume(bool enable) {
        btnChangeCostume.IsEnable = enable;
    }

    public void SetConstaint(RectTransform parent, Vector3 offset) {
        // Clearing first means SetConstaint can be called again for a new parent without piling up
        // sources.
        if (PosConstraint.sourceCount > 0) {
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

        // Removes only the source at index 0, which is the one SetConstaint added.
        PosConstraint.RemoveSource(0);
        PosConstraint.enabled = false;
        m_ConstraintSource.sourceTransform = null;
    }
}
