/*
 * Drives the game-over popup. After the show animation a gamepad user gets the first entry of
 * focusBtns focused, and each Update while enabled reads pad and keyboard to move that focus up or
 * down or to click it. The focus index m_IdxFocusedBtn and the inherited btnCursor are kept in
 * step by OnEnterFocus and OnExitFocus, and mouse input hides the cursor again. Retry reloads the
 * play scene, while stage select returns to the scene that matches the current game mode; a Param
 * passed in sets the stored result.
 */
using UnityEngine;
using System;
using ZalneLia.Extension.UIComponent;
using UnityEngine.UI;
using ZalneLia.Foundation;

/// <summary>
/// ゲームオーバー POPUP
/// </summary>
public class GameOverPopup : BasePopup
{
    /// <summary>
    /// フォーカス状態に設定する候補
    /// </summary>
    [SerializeField]
    private ImageButton[] focusBtns;

    /// <summary>
    /// 条件のテキスト.
    /// </summary>
    private Text lblReason;

    /// <summary>
    /// ゲームオーバーの理由
    /// </summary>
    private GameDef.Result result = GameDef.Result.TimeUp;

    /// <summary>
    /// フォーカス中のボタンのインデックス（未設定は -1）
    /// </summary>
    private int m_IdxFocusedBtn = -1;

    /// <summary>
    /// ボタンカーソルの表示位置オフセット
    /// </summary>
    private float BtnCursorOffsetX = -500f;
    private float BtnCursorOffsetY = 50f;

    /// <summary>
    /// 初期化処理<br />
    /// プライベート・プロテクテッド変数にインスタンスを代入する等の処理で使用する
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        // Unlike focusBtns, this label is not serialized; it is looked up among the children by
        // name after the base initialization.
        lblReason = this.FindChildComponent<Text>("lblReason");
    }

    /// <summary>
    /// アニメーション前処理<br />
    /// UnitWindow 内の下記フラグ・変数の初期化を行う<br />
    /// ドロップシャドウのα値に 0.0f を代入<br />
    /// メインウィンドウコンテナのα値を 0.0f を代入<br />
    /// スケール値を初期値に代入<br />
    /// scale, alpha アニメーターのアニメーション開始
    /// </summary>
    protected override void OnShowPrepare()
    {
        base.OnShowPrepare();
    }

    /// <summary>
    /// ウィンドウ表示アニメーションの完了時コールバック
    /// </summary>
    protected override void OnShowAnimFinish()
    {
        base.OnShowAnimFinish();

        // Only gamepad users get a preselected button; otherwise nothing is focused until a
        // direction key is pressed, which MoveCursorFocus starts from element 0. focusBtns needs
        // at least one entry here.
        if (InputManager.Instance.IsIuputGamePad)
        {
            OnEnterFocus(focusBtns[0]);//選択状態にするボタン
            Res.Play(Res.SE.MouseOver);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!isEnable) return;
        CheckInput();
    }

    /// <summary>
    /// 入力受付
    /// </summary>
    private void CheckInput()
    {
        if (InputManager.Instance.IsIuputMouse && btnCursor.IsActive)//mouseがクリックされた場合は、カーソル表示は必要ない
        {
            UnsetButtonCursorFocus();
        }

        // Decide, up and down are tested in that order and each returns, so at most one action
        // runs per frame.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.Return))//決定
        {
            DecideFocusedStage();
            return;
        }

        if (PadInput.GetTriggerNow(PadInput.TriggerUp) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))//上
        {
            MoveCursorFocus(-1);
            return;
        }
        if (PadInput.GetTriggerNow(PadInput.TriggerDown) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))//下
        {
            MoveCursorFocus(1);
            return;
        }

    }

    /// <summary>
    /// ひとつ下、または上にカーソルを移動する
    /// </summary>
    /// <param name="addindex">加算値</param>
    private void MoveCursorFocus(int addindex)
    {
        // -1 means nothing is focused, so the first press in either direction only focuses element
        // 0.
        if (m_IdxFocusedBtn == -1)//どのカーソルも設定されていない場合
        {
            OnEnterFocus(focusBtns[0]);
            Res.Play(Res.SE.MouseOver);
            return;
        }
        int befFocusBtn = m_IdxFocusedBtn;
        // Clamping stops at the ends rather than wrapping: with two buttons, index 1 plus 1 clamps
        // back to 1, matches the old index, and the method returns without a sound.
        int idx = Mathf.Clamp(befFocusBtn + addindex, 0, focusBtns.Length - 1);
        if (befFocusBtn == idx) return;
        ImageButton targeBtn = focusBtns[idx];
        if (targeBtn == null) return;
        OnEnterFocus(targeBtn);
        Res.Play(Res.SE.MouseOver);
    }



    /// <summary>
    /// 選択中のレベルの決定
    /// </summary>
    private void DecideFocusedStage()
    {
        if (btnCursor.ClickFocusedButton())
        {
            Res.Play(Res.SE.Decide);
        }
    }


    /// <summary>
    /// カーソルを重ねた時の処理
    /// </summary>
    /// <param name="sender"></param>
    private void OnEnterFocus(ZLReactor sender)
    {
        ImageButton button = sender as ImageButton;
        if (button == null) return;
        // A button missing from focusBtns yields -1, which is stored as is, so the next move
        // starts over at element 0.
        int idxButton = Array.IndexOf(focusBtns, button);
        if (m_IdxFocusedBtn != -1 && m_IdxFocusedBtn != idxButton)
        {
            focusBtns[m_IdxFocusedBtn].SetUnfocus();
        }
        m_IdxFocusedBtn = idxButton;
        button.SetFocus();
        if (btnCursor)
        {
            Rect buttonRect = button.rectTransform.rect;
            // For a 400×80 button this gives x = 200 + (-500) = -300 and y = -40 + 50 = 10.
            Vector3 cursorOffset = new Vector3(buttonRect.width / 2 + BtnCursorOffsetX, -buttonRect.height / 2 + BtnCursorOffsetY, 0);
            btnCursor.SetButtonPos(button, cursorOffset);
            btnCursor.gameObject.SetActive(true);
            // Hooks exit on this button so that leaving it hides the cursor; OnExitFocus removes
            // the hook again.
            button.onExitFocus = OnExitFocus;
        }
    }

    /// <summary>
    /// カーソルを離したときの処理
    /// </summary>
    /// <param name="sender"></param>
    private void OnExitFocus(ZLReactor sender)
    {
        // Unlike in the result popup, the focus index is not reset here, so the next key press
        // moves on from the last focused button.
        ImageButton button = sender as ImageButton;
        if (button == null) return;
        button.SetUnfocus();
        if (btnCursor)
        {
            ImageButton parentButton = btnCursor.ParentBtn as ImageButton;
            if (parentButton == null) return;
            button.onExitFocus = null;
            if (button == parentButton)
            {
                btnCursor.UnsetButton();
                btnCursor.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Used when mouse input takes over: the cursor's own button always matches ParentBtn inside
    /// OnExitFocus, so the cursor is detached and hidden.
    /// </summary>
    private void UnsetButtonCursorFocus()
    {
        ImageButton parentButton = btnCursor.ParentBtn as ImageButton;
        if (parentButton == null) return;

        OnExitFocus(parentButton);
        parentButton.SetUnfocus();
    }


    /// <summary>
    /// 引数を受け取る処理
    /// </summary>
    protected override void OnParameter<T>(T param)
    {
        // Any other parameter type is ignored, leaving result as it was, TimeUp by default.
        Param parameter = param as Param;
        if (parameter == null) return;
        result = parameter.resultType;
    }

    #region click event listeners

    /// <summary>
    /// もう一回やるボタン	 の click event listener の登録
    /// </summary>
    public void OnClickRetry(ZLReactor sender)
    {
        IsEnable = false;
        SceneLoader.LoadScene(AppDefine.Scenes.GamePlay, true);
    }
    /// <summary>
    /// むずかしさ選択ボタン の click event listener の登録
    /// </summary>
    public void OnClickStageSelect(ZLReactor sender)
    {
        IsEnable = false;
        // StageMode returns to stage selection and every other mode goes to the challenge mode
        // scene; the shared values are released only after the load is requested.
        if (GameValues.Instance.gameMode == AppDefine.GameMode.StageMode)
            SceneLoader.LoadScene(AppDefine.Scenes.StageSelect, true);
        else
            SceneLoader.LoadScene(AppDefine.Scenes.ChallengeMode, true);
        GameValues.Instance.ReleaseValues();
    }
    #endregion click event listeners

    /// <summary>
    /// ゲームオーバー POPUP に渡す引数
    /// </summary>
    public class Param
    {
        public GameDef.Result resultType = GameDef.Result.TimeUp;

        public Param(GameDef.Result res)
        {
            resultType = res;
        }
    }
}
