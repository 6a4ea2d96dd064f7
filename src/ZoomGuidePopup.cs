/*
 * Runs the zoom controls guide. Start fills the mouse and gamepad captions from Res and leaves
 * input and both buttons disabled. The Y key, pad Y or the two buttons start show or hide
 * animations through Animator triggers. The Finish callbacks, which must be invoked when those
 * animations end, re-enable input and record whether the guide is open. Between a trigger and its
 * Finish callback isEnable stays false, so presses are ignored mid-animation.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;

/// <summary>
/// ゲームにおけるズームについての操作方法ガイド画面のクラス 
/// </summary>
public class ZoomGuidePopup : BaseView
{
    /// <summary>
    /// ガイド閉じるボタンのアタッチ
    /// </summary>
    [SerializeField]
    private ImageButton btnClose;
    /// <summary>
    /// ガイド画面表示ボタンのアタッチ
    /// </summary>
    [SerializeField]
    private ImageButton btnGuideOn;

    /// <summary>
    /// Both headers here attach to lblMouseCaption, the next serialized field, so the Inspector
    /// shows them stacked above it.
    /// </summary>
    [Header("Character Info")]

    [Header("Mouse Guide")]

    /// <summary>
    /// mouse操作のラベルのアタッチ
    /// </summary>
    [SerializeField]
    private Text lblMouseCaption;
    /// <summary>
    /// mouse操作Moveのテキストのアタッチ
    /// </summary>
    [SerializeField]
    private Text txtMoveGuideOnMouse;

    [SerializeField]
    /// <summary>
    /// mouse操作Zoomのテキストのアタッチ
    /// </summary>
    private Text txtZoomGuideOnMouse;

    [Header("GamePad Guide")]

    /// <summary>
    /// ゲームパッド操作のラベルのアタッチ
    /// </summary>
    [SerializeField]
    private Text lblGamePadCaption;
    /// <summary>
    /// ゲームパッド操作Moveのテキストのアタッチ
    /// </summary>
    [SerializeField]
    private Text txtMoveGuideOnGamepad;
    /// <summary>
    /// ゲームパッド操作ZoomUpのテキストのアタッチ
    /// </summary>
    [SerializeField]
    private Text txtZoomUpGuideOnGamepad;
    /// <summary>
    /// ゲームパッド操作ZoomDownのテキストのアタッチ
    /// </summary>
    [SerializeField]
    private Text txtZoomDownGuideOnGamepad;

    /// <summary>
    /// 画表示・非表示を切り替えるためのアニメーター
    /// </summary>
    private Animator animator;

    /// <summary>
    /// ガイド表示のアニメーションを指定するトリガー
    /// </summary>
    private const string AnimationTorrigerShow = "ToShow";
    /// <summary>
    /// ガイド非表示のアニメーションを指定するトリガー
    /// </summary>
    private const string AnimationTorrigerHide = "ToHide";

    /// <summary>
    /// ガイド画面が表示されている時か否かの判定。
    /// アニメーション開始後、表示状態であれば<c>true</c>、非表示 or アニメーション中 であれば<c>false</c> 
    /// </summary>
    private bool isEnableGuide;

    protected override void Awake()
    {
        base.Awake();
        // Requires an Animator on the same GameObject; ShowGuide and HideGuide use it without a
        // null check.
        animator = GetComponent<Animator>();
        isEnableGuide = false;
    }

    protected override void Start()
    {
        base.Start();
        // Input starts off, and nothing here turns it on until FinishShowAnimation or
        // FinishHideAnimation runs, so the Y key does nothing before the first animation
        // completes.
        isEnable = false;
        btnClose.enabled = false;
        btnGuideOn.enabled = false;
        StartUp();
    }

    /// <summary>
    /// ガイド画面に初期表示されることが子想されるテキスト等の設定。
    /// 非表示にしておき、状態に応じて表示されるように設計してもよい 
    /// </summary>
    private void StartUp()
    {
        lblMouseCaption.text = Res.ToText(Res.Str.GuideMouse);
        txtMoveGuideOnMouse.text = Res.ToText(Res.Str.GuideCharaMove);
        // Mouse and gamepad share the move text; the mouse row shows only the zoom-in string.
        txtZoomGuideOnMouse.text = Res.ToText(Res.Str.GuideCharaZoomIn);

        lblGamePadCaption.text = Res.ToText(Res.Str.GuideGamePad);
        txtMoveGuideOnGamepad.text = Res.ToText(Res.Str.GuideCharaMove);
        txtZoomUpGuideOnGamepad.text = Res.ToText(Res.Str.GuideCharaZoomIn);
        txtZoomDownGuideOnGamepad.text = Res.ToText(Res.Str.GuideCharaZoomOut);
    }

    private void Update()
    {
        if (!isEnable) return;
        CheckInput();
    }

    /// <summary>
    /// ガイド画面を表示する
    /// </summary>
    public void ShowGuide()
    {
        isEnable = false;
        gameObject.SetActive(true);
        // The guide button stays hidden while the guide is open; FinishHideAnimation shows and
        // enables it again.
        btnGuideOn.gameObject.SetActive(false); 
        animator.SetTrigger(AnimationTorrigerShow);
    }
    /// <summary>
    /// ガイド画面を非表示にする
    /// </summary>
    private void HideGuide()
    {
        isEnable = false;
        btnClose.enabled = false;
        btnGuideOn.enabled = false;
        // Both buttons stay disabled until the hide animation's callback re-enables only the guide
        // button.
        animator.SetTrigger(AnimationTorrigerHide);
    }
    /// <summary>
    /// ガイド画面を破棄する <br />
    /// ゲーム開始時のガイドに使われる
    /// </summary>
    public void CloseGuide()
    {
        gameObject.SetActive(false);
        btnGuideOn.gameObject.SetActive(false);
    }

    /// <summary>
    /// ガイド画面の表示アニメーション終了時のコールバック処理
    /// </summary>
    public void FinishShowAnimation()
    {
        isEnable = true;
        isEnableGuide = true;
        // Only the close button is enabled after showing; btnGuideOn stays disabled and hidden.
        btnClose.enabled = true;
    }
    /// <summary>
    /// ガイド画面の非表示アニメーション終了時のコールバック処理
    /// </summary>
    public void FinishHideAnimation()
    {
        isEnable = true;
        isEnableGuide = false;
        btnGuideOn.gameObject.SetActive(true);
        btnGuideOn.enabled = true;
    }

    /// <summary>
    /// 入力を取得し、ガイド画面表示か否かを切り替える 
    /// </summary>
    private void CheckInput()
    {
        // The toggle follows isEnableGuide, which changes only in the Finish callbacks: when open
        // it plays the cancel sound and hides, and when closed it plays the decide sound and
        // shows.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonY) || Input.GetKeyDown(KeyCode.Y))//ペアレント
        {
            if (isEnableGuide)
            {
                Res.Play(Res.SE.Cancel);
                HideGuide();
                return;
            }
            Res.Play(Res.SE.Decide);
            ShowGuide();
        }
    }

    /// <summary>
    /// close button の click event listener の登録
    /// </summary>
    public void OnClickClose(ZLReactor sender)
    {
        // Closing by click plays no sound here, unlike the Y key path.
        HideGuide();
    }

    /// <summary>
    /// Guideボタン の click event listener の登録
    /// </summary>
    public void OnClickDisp(ZLReactor sender)
    {
        ShowGuide();
    }

}
