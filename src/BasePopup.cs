/*
 * Base class for popups driven by an Animator. Showing fires the ToShow trigger and blocks input
 * until OnShowAnimFinish turns it back on. Escape or pad B closes the popup when isAllowCloseB is
 * set: this records the chosen action, blocks input again and fires ToHide, and Hide waits for
 * OnHideAnimFinish. IsEnable is the shared gate that stops Update from reacting during either
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasePopup : BaseView
{
    private static readonly int TriggerActToShow = Animator.StringToHash("ToShow");
    private static readonly int TriggerActToHide = Animator.StringToHash("ToHide");

    [SerializeField] private bool isAllowCloseB = true;

    protected bool isInitialized;
    protected Animator m_viewAnimator = null;

    [SerializeField] protected ButtonCursor btnCursor;

    /// <summary>
    /// Fetches the Animator lazily on first use, so it works even before Initialize has run.
    /// </summary>
    protected Animator viewAnimator
    {
        get
        {
            if (m_viewAnimator == null)
            {
                m_viewAnimator = GetComponent<Animator>();
            }
            return m_viewAnimator;
        }
        set
        {
            m_viewAnimator = value;
        }
    }

    protected virtual void Initialize()
    {
        viewAnimator = GetComponent<Animator>();
        isInitialized = true;
    }

    /// <summary>
    /// This empty override skips the BaseView.Start work of reading the input type and calling
    /// ChangeLanguage; popups call ChangeLanguage on each show instead.
    /// </summary>
    protected override void Start()
    {
    }

    protected virtual void Update()
    {
        if (!IsEnable)
        {
            return;
        }

        if (isAllowCloseB)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || PadInput.GetTriggerNow(PadInput.TriggerButtonB))
            {
                ClosePopup();
                Res.Play(Res.SE.Cancel);
            }
        }
    }

    protected override void OnShowPrepare()
    {
        base.OnShowPrepare();

        if (!isInitialized)
        {
            Initialize();
        }

        btnCursor?.gameObject.SetActive(false);
        viewAnimator.SetTrigger(TriggerActToShow);

        ChangeLanguage();

        IsEnable = false;
    }

    /// <summary>
    /// Stores the action for selectedAction, which is -1 when none is given. IsEnable is cleared
    /// first, so repeated presses during the hide animation are ignored.
    /// </summary>
    protected virtual void ClosePopup(int action = -1)
    {
        selectedAction = action;

        IsEnable = false;
        viewAnimator.SetTrigger(TriggerActToHide);
    }

    protected virtual void OnShowAnimFinish()
    {
        IsEnable = true;
    }

    protected virtual void OnHideAnimFinish()
    {
        Hide();
    }

}
