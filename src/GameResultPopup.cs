/*
 * Controls the result popup. SetData fills the time caption, adds the stage clear time from the
 * shared GameValues to a running total, and displays that total. Focus handling matches the
 * game-over popup but moves left and right, Space also decides, and leaving the focused button
 * resets the focus index. Retry marks the shared values as a retry and reloads play; stage select
 * goes through a sibling LoadingView when one exists and then releases the shared values.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Extension.UIComponent;

/// <summary>
/// ゲーム結果発表 クラス<br />
/// UI GameResult Popup のコントローラー
/// </summary>
public class GameResultPopup : BasePopup
{
    /// <summary>
    /// フォーカス状態に設定する候補
    /// </summary>
    [SerializeField]
    private ImageButton[] focusBtns;

    /// <summary>
    /// ゲームの各値を保持しているクラス
    /// </summary>
    GameValues m_gameValues;

    /// <summary>
    /// 表示するテキストのアタッチ
    /// </summary>
    [SerializeField]
    private Text lblClearTimeCaption;
    [SerializeField]
    private Text lblClearTime;

    /// <summary>
    /// Running total kept across SetData calls; it starts at 0 and is never reset in this class.
    /// </summary>
    private float currentTime;

    /// <summary>
    /// フォーカス中のボタンのインデックス（未設定は -1）
    /// </summary>
    private int m_IdxFocusedBtn = -1;

    /// <summary>
    /// ボタンカーソルの表示位置オフセット
    /// </summary>
    private float BtnCursorOffsetX = -50f;
    private float BtnCursorOffsetY = 30f;

    /// <summary>
    /// 使用
    /// </summary>
    private GameValues gameValues
    {
        // Fetches GameValues.Instance on first access and reuses the cached reference afterwards.
        get
        {
            if (m_gameValues == null)
            {
                m_gameValues = GameValues.Instance;
            }
            return m_gameValues;
        }
    }


    /// <summary>
    /// ウィンドウ表示アニメーションの完了時コールバック
    /// </summary>
    protected override void OnShowAnimFinish()
    {
        base.OnShowAnimFinish();

        if (InputManager.Instance.IsIuputGamePad)
        {
            OnEnterFocus(focusBtns[0]);//選択状態にするボタン
            Res.Play(Res.SE.MouseOver);
        }
    }

    /// <summary>
    /// クリアタイムを表示する
    /// </summary>
    public void SetData(bool isWin)
    {

        lblClearTimeCaption.text = Res.Str.Time.ToString();

        // Adds rather than assigns: two calls with a clear time of 30.5 each display the formatted
        // total of 61.
        currentTime += gameValues.stageClearTime;
        lblClearTime.text = GameDef.TimeToString(currentTime);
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

        // Space also decides here, and each branch returns, so at most one action runs per frame.
        if (PadInput.GetTriggerNow(PadInput.TriggerButtonA) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) )//決定
        {
            DecideFocusedStage();
            return;
        }

        // Left moves toward index 0 and right toward the last entry.
        if (PadInput.GetTriggerNow(PadInput.TriggerLeft) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))//左
        {
            MoveCursorFocus(-1);
            return;
        }
        if (PadInput.GetTriggerNow(PadInput.TriggerRight) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))//右
        {
            MoveCursorFocus(1);
            return;
        }

    }

    /// <summary>
    /// 左右にカーソルを移動する
    /// </summary>
    /// <param name="addindex">加算値</param>
    private void MoveCursorFocus(int addindex)
    {
        if (m_IdxFocusedBtn == -1)//どのカーソルも設定されていない場合
        {
            OnEnterFocus(focusBtns[0]);
            Res.Play(Res.SE.MouseOver);
            return;
        }
        int befFocusBtn = m_IdxFocusedBtn;
        // No wrapping: with three buttons and index 0, a left press clamps -1 to 0, equals the old
        // index, and nothing happens.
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
        int idxButton = System.Array.IndexOf(focusBtns, button);//キーボード操作をする際に必要
        // Only the previously focused entry is unfocused, so within focusBtns at most one button
        // holds focus through this path.
        if (m_IdxFocusedBtn != -1 && m_IdxFocusedBtn != idxButton)
        {
            focusBtns[m_IdxFocusedBtn].SetUnfocus();
        }
        m_IdxFocusedBtn = idxButton;
        button.SetFocus();
        if (btnCursor)
        {
            Rect buttonRect = button.rectTransform.rect;
            // For a 200×60 button the offset is x = 100 - 50 = 50 and y = -30 + 30 = 0.
            Vector3 cursorOffset = new Vector3(buttonRect.width / 2 + BtnCursorOffsetX, -buttonRect.height / 2 + BtnCursorOffsetY, 0);
            btnCursor.SetButtonPos(button, cursorOffset);
            btnCursor.gameObject.SetActive(true);
            button.onExitFocus = OnExitFocus;
        }
    }
    /// <summary>
    /// カーソルを離したときの処理
    /// </summary>
    /// <param name="sender"></param>
    private void OnExitFocus(ZLReactor sender)
    {
        ImageButton button = sender as ImageButton;
        if (button == null) return;
        // Resetting the index makes the next key press start again from the first button.
        if (m_IdxFocusedBtn != -1 && focusBtns[m_IdxFocusedBtn] == button)
        {
            m_IdxFocusedBtn = -1;
        }
        button.SetUnfocus();
        if (btnCursor)
        {
            ImageButton parentButton = btnCursor.ParentBtn as ImageButton;
            if (parentButton == null) return;
            button.onExitFocus = null;
            // The cursor is detached and hidden only if it still sits on this button; if it has
            // already moved to another button, it stays.
            if (button == parentButton)
            {
                btnCursor.UnsetButton();
                btnCursor.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Called when mouse input takes over; since the cursor's own button matches ParentBtn,
    /// OnExitFocus hides the cursor and also resets the index when that button is the focused one.
    /// </summary>
    private void UnsetButtonCursorFocus()
    {
        ImageButton parentButton = btnCursor.ParentBtn as ImageButton;
        if (parentButton == null) return;

        OnExitFocus(parentButton);
        parentButton.SetUnfocus();
    }

    #region click event listeners

    /// <summary>
    /// もう一回やるボタン	 の click event listener の登録
    /// </summary>
    public void OnClickRetry(ZLReactor sender)
    {
        IsEnable = false;
        // The shared values are not released on this path, so isRetry stays set when GamePlay
        // loads.
        gameValues.isRetry = true;
        SceneLoader.LoadScene(AppDefine.Scenes.GamePlay, true);
    }
    /// <summary>
    /// むずかしさ選択ボタン の click event listener の登録
    /// </summary>
    public void OnClickStageSelect(ZLReactor sender)
    {
        IsEnable = false;
        LoadSceleWithEffect(AppDefine.Scenes.StageSelect);
        GameValues.Instance.ReleaseValues();
    }
    private void LoadSceleWithEffect(AppDefine.Scenes scene)
    {
        // Requires a parent transform; without a sibling named LoadingView, the scene loads at
        // once.
        if (transform.parent.Find("LoadingView") == null)
        {
            //LoadingViewが見つからないならSceneLoaderでそのまま遷移する
            SceneLoader.LoadScene(scene,true);
            return;
        }
        // That sibling must carry a LoadingView component; it is shown as a child view, and the
        // scene load is deferred to its completion callback.
        LoadingView lView = transform.parent.Find("LoadingView").GetComponent<LoadingView>();
        ShowChildView(lView);
        // LoadingView完了時にロードした「その」シーンに進むためにクロージャ
        lView.Show(() => { SceneLoader.LoadScene(scene, true); });
    }
    #endregion click event listeners
}
