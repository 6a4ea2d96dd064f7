/*
 * Drives one stage button on a stage select screen. SetContent or SetChallengeModeContent fills it
 * from a stage's master row and its optional progress row, and SetStageProgressState chooses the
 * locked, new or cleared look and whether the button can be pressed. Pointer enter and exit call
 * SetFocus and SetUnfocus. These swap the base image's material and start a short real-time scale
 * animation. Both animations share one coroutine slot and a default scale captured once, so a new
 * animation always stops the running one first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StageSelectButton : IndexButton
{
    /// <summary>
    /// Put on refBaseImage while focused; when null, focus only scales the button.
    /// </summary>
    [SerializeField] protected Material materialMouseOver;
    [SerializeField] protected bool isRestoreScaleOnTouchUp = true;

    /// <summary>
    /// Multiplier on the captured default scale when focused, e.g. (1,1,1) becomes (1.1,1.1,1.1).
    /// </summary>
    [SerializeField] protected float focusScaleRate = 1.1f;
    /// <summary>
    /// Length of each scale animation in unscaled real seconds.
    /// </summary>
    [SerializeField] protected float scaleChangeTime = 0.05f;
    
    [SerializeField] private Image imgStageBaseOn = null;
    [SerializeField] private Image imgStageBaseOff = null;
    [SerializeField] private Image imgLockIcon = null;
    [SerializeField] private Image imgStageClearIcon = null;
    [SerializeField] private Image imgMissionClearIcon = null;

    [SerializeField] private Text txtLv = null;
    [SerializeField] private Text txtBestTime = null;
    [SerializeField] private Text txtBestScore = null;

    [SerializeField] private Sprite sprMissionClear;
    [SerializeField] private Sprite sprMissionNotClear;

    /// <summary>
    /// Captured on the first scale-up and used as the rest size afterwards; it stays zero until
    /// then, which is why StartScaleDown checks pickedDefaultScale.
    /// </summary>
    protected Vector3 defaultScale = Vector3.zero;
    private bool pickedDefaultScale = false;
    /// <summary>
    /// The running scale coroutine, kept so a new animation can stop it; each routine clears it
    /// when it ends on its own.
    /// </summary>
    protected IEnumerator focusAnimRoutine;

    public void SetContent(DBMStage stageMaster, DBTStage stageData)
    {
        this.txtLv.text = ("Lv" + stageMaster.stage_lv);
        
        SetStageProgressState(stageData);
    }
    
    /// <summary>
    /// A null stageData is shown as locked. For a cleared stage, the mission icon is set to cleared
    /// after SetStageProgressState, whatever missionState says, so it replaces the sprite that call
    /// picked.
    /// </summary>
    public void SetChallengeModeContent(DBMStage stageMaster, DBTStage? stageData)
    {
        this.txtLv.text = ("Lv" + stageMaster.stage_lv);
        
        SetStageProgressState(stageData);
        
        if (stageData.HasValue)
        {
            if(stageData.Value.playState == DBTStage.PlayState.Clear)
            {
                imgMissionClearIcon.sprite = sprMissionClear;
                imgMissionClearIcon.SetNativeSize();
            }
        }
    }

    /// <summary>
    /// A null row and a Lock row give the same locked, disabled look. New shows "-" for both
    /// records, centred at x 30. Clear shows the clear icon, high score and best time, and picks
    /// the mission sprite from missionState. Any other playState leaves the visuals and IsEnable as
    /// they were.
    /// </summary>
    private void SetStageProgressState(DBTStage? stageData)
    {
        if (stageData == null)
        {
            imgStageBaseOn.enabled = false;
            imgStageBaseOff.enabled = true;

            imgLockIcon.gameObject.SetActive(true);
            txtBestTime.gameObject.SetActive(false);
            txtBestScore.gameObject.SetActive(false);
            imgStageClearIcon.gameObject.SetActive(false);
            imgMissionClearIcon.sprite = sprMissionNotClear;
            imgMissionClearIcon.SetNativeSize();

            IsEnable = false;

            return;
        }

        if (stageData.Value.playState == DBTStage.PlayState.Lock)
        {
            imgStageBaseOn.enabled = false;
            imgStageBaseOff.enabled = true;

            imgLockIcon.gameObject.SetActive(true);
            txtBestTime.gameObject.SetActive(false);
            txtBestScore.gameObject.SetActive(false);
            imgStageClearIcon.gameObject.SetActive(false);
            imgMissionClearIcon.sprite = sprMissionNotClear;
            imgMissionClearIcon.SetNativeSize();
            IsEnable = false;

            return;
        }

        if (stageData.Value.playState == DBTStage.PlayState.New)
        {
            imgStageBaseOn.enabled = true;
            imgStageBaseOff.enabled = false;

            imgLockIcon.gameObject.SetActive(false);
            txtBestTime.gameObject.SetActive(true);
            txtBestScore.gameObject.SetActive(true);
            imgStageClearIcon.gameObject.SetActive(false);
            imgMissionClearIcon.sprite = sprMissionNotClear;
            imgMissionClearIcon.SetNativeSize();
            IsEnable = true;
            
            // Both texts share one alignment through the chained assignment; anchoredPosition is a
            // struct, so it is copied, edited and assigned back below.
            txtBestScore.alignment = txtBestTime.alignment = TextAnchor.MiddleCenter;

            Vector2 score = txtBestScore.rectTransform.anchoredPosition;
            Vector2 time = txtBestTime.rectTransform.anchoredPosition;

            score.x = 30;
            time.x = 30;

            txtBestScore.rectTransform.anchoredPosition = score;
            txtBestTime.rectTransform.anchoredPosition = time;
            
            txtBestScore.text = txtBestTime.text = "-";
            return;
        }

        if (stageData.Value.playState == DBTStage.PlayState.Clear)
        {
            imgStageBaseOn.enabled = true;
            imgStageBaseOff.enabled = false;

            imgLockIcon.gameObject.SetActive(false);
            txtBestTime.gameObject.SetActive(true);
            txtBestScore.gameObject.SetActive(true);
            imgStageClearIcon.gameObject.SetActive(true);
            imgMissionClearIcon.SetNativeSize();

			// The mission sprite follows the mission state.
			if(stageData.Value.missionState == DBTStage.MissionState.NotAchieved)
			{
				imgMissionClearIcon.sprite = sprMissionNotClear;
            	imgMissionClearIcon.SetNativeSize();
			}
			else
			{
				imgMissionClearIcon.sprite = sprMissionClear;
				imgMissionClearIcon.SetNativeSize();
			}
            
            
            txtBestScore.text = stageData.Value.high_score.ToString();
            
            txtBestTime.text = stageData.Value.ToStringBestTime();
            IsEnable = true;
            return;
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        // The base handler runs first; focus is only applied when CanReaction allows it.
        if (!CanReaction()) return;
        this.SetFocus();
    }

    protected override void OnExitPointer()
    {
        base.OnExitPointer();
        if (!CanReaction()) return;
        this.SetUnfocus();
    }

    public override void SetFocus()
    {
        // The current material is only backed up when not already focused, so a repeated SetFocus
        // does not overwrite the backup with the hover material.
        if (materialMouseOver != null && !this.hasFocus)
        {
            this.backupMaterial = refBaseImage.material;
            refBaseImage.material = materialMouseOver;
        }
        base.SetFocus();
        hasFocus = true;

        this.StartScaleUp();
    }

    public override void SetUnfocus()
    {
        // Restores only if a backup was taken while focused, then drops the reference so the next
        // focus takes a new backup.
        if (this.backupMaterial != null && this.hasFocus)
        {
            this.refBaseImage.material = this.backupMaterial;
            this.backupMaterial = null;
        }
        base.SetUnfocus();
        hasFocus = false;

        this.StartScaleDown();
    }

    protected void StartScaleUp()
    {
        // The first scale-up records the scale set in the scene as the rest size; later calls keep
        // that value even if the scale is mid-animation.
        if (!pickedDefaultScale)
        {
            defaultScale = this.transform.localScale;
            pickedDefaultScale = true;
        }

        if (focusAnimRoutine != null)
        {
            this.StopCoroutine(focusAnimRoutine);
            focusAnimRoutine = null;
        }
        focusAnimRoutine = this.ScaleUpRoutine();
        this.StartCoroutine(focusAnimRoutine);
    }

    /// <summary>
    /// Always lerps from defaultScale, not from the current scale. With 0.05 s and rate 1.1, after
    /// 0.025 s the rate is 0.5 and the scale is 1.05. realtimeSinceStartup keeps it running when
    /// Time.timeScale is zero.
    /// </summary>
    protected IEnumerator ScaleUpRoutine()
    {
        float startTime = Time.realtimeSinceStartup;
        float countTime = 0f;

        Vector3 targetScale = this.defaultScale * this.focusScaleRate;

        while (countTime < this.scaleChangeTime)
        {
            countTime = Time.realtimeSinceStartup - startTime;
            float rate = countTime / this.scaleChangeTime;
            
            this.transform.localScale = Vector3.Lerp(defaultScale, targetScale, rate);
            yield return null;
        }

        // The last loop pass can have a rate above 1, which Vector3.Lerp clamps; snapping here
        // makes the end value exact.
        this.transform.localScale = (targetScale);
        this.focusAnimRoutine = null;
    }

    protected void StartScaleDown()
    {
        // With no captured default scale there is nothing to return to; shrinking towards the
        // initial Vector3.zero would hide the button.
        if (!pickedDefaultScale) return;

        if (focusAnimRoutine != null)
        {
            this.StopCoroutine(focusAnimRoutine);
            focusAnimRoutine = null;
        }
        focusAnimRoutine = this.ScaleDownRoutine();
        this.StartCoroutine(focusAnimRoutine);
    }

    protected virtual IEnumerator ScaleDownRoutine()
    {
        float startTime = Time.realtimeSinceStartup;
        float countTime = 0f;

        // Starts from wherever a stopped scale-up left the button, so an early exit shrinks
        // smoothly from a part-grown size.
        Vector3 currentScale = this.transform.localScale;
        Vector3 targetScale = this.defaultScale;

        while (countTime < this.scaleChangeTime)
        {
            countTime = Time.realtimeSinceStartup - startTime;
            float rate = countTime / this.scaleChangeTime;

            this.transform.localScale = Vector3.Lerp(currentScale, targetScale, rate);
            yield return null;
        }

        this.transform.localScale = (targetScale);
        this.focusAnimRoutine = null;
    }
}
