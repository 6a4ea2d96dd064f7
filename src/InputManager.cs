/*
 * Switches the input mode between mouse and gamepad from frame to frame, toggles cursor visibility
 * and notifies OnChangeInputMode subscribers on each switch, and measures key-repeat timing for
 * held directions. Update must run once per frame because it compares the mouse position with the
 * one stored on the previous frame. CheckLongPress keeps two timers per direction that grow only
 * while the direction stays held, and ResetLongPressTime clears them as soon as it is released.
 */
using UnityEngine;
using System;
using ZalneLia.Foundation;

/// <summary>
/// 入力マネージャ
/// </summary>
public class InputManager : ZLSingletonBehaviour<InputManager>
{
    /// <summary>
    /// 入力モード変更通知ハンドラ
    /// </summary>
    public Action<InputModeDef> OnChangeInputMode;

    /// <summary>
    /// Defaults to Mouse, the first enum member, unless it is assigned elsewhere.
    /// </summary>
    public InputModeDef InputMode;
    
    /// <summary>
    /// マウスの入力かどうか
    /// </summary>
    public bool IsIuputMouse { get { return InputMode == InputModeDef.Mouse; } }

    /// <summary>
    /// ゲームパッドかどうか
    /// </summary>
    public bool IsIuputGamePad { get { return InputMode == InputModeDef.GamePad; } }

    /// <summary>
    /// 長押し処理の判定方向
    /// </summary>
    public enum Direction
    {
        Left,       //左
        Right,      //右
        Up,         //上
        Down,       //下
        /// <summary>
        /// Count is not a direction; it sizes the per-direction timer arrays.
        /// </summary>
        Count,
    }

    /// <summary>
    /// 入力モード定義
    /// </summary>
    public enum InputModeDef
    {
        /// <summary>
        /// マウス
        /// </summary>
        Mouse,

        /// <summary>
        /// ゲームパッド
        /// </summary>
        GamePad,
    }


    Vector3 m_PrevMousePosition = Vector3.zero;



    ////////////////////////////////////////
    // 長押し判定用
    float[] m_TriggerPressTime = new float[(int)Direction.Count];  // トリガー押下時間計測用
    float[] m_LongPressIntervalTime = new float[(int)Direction.Count];  // 長押し間隔時間計測用

    void Update()
    {
        // マウスの入力に切り転えるかどうかのチェック
        if(InputMode == InputModeDef.GamePad)
        {
            // Any mouse movement since the last stored position switches to mouse mode.
            if(m_PrevMousePosition != Input.mousePosition)
            {
                Cursor.visible = true;
                SetInputMode(InputModeDef.Mouse);
            }
        }

        // モードに応じて入力を切り替える
        if(InputMode == InputModeDef.Mouse)    // マウスの場合
        {
            // A left or right click keeps mouse mode and returns early, which also skips storing
            // the mouse position for this frame.
            if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                return;
            }
            else
            {
                // ゲームパッドのボタンがおされたかどうか
                if(PadInput.AnyTrigger || Input.anyKeyDown)
                {
                    // A switch to Mouse earlier in this same frame is reverted here if a key or
                    // pad trigger is also pressed.
                    Cursor.visible = false;
                    SetInputMode(InputModeDef.GamePad);
                }
            }
        }

        m_PrevMousePosition = Input.mousePosition;
    }

    /// <summary>
    /// 入力モードを変更する
    /// </summary>
    void SetInputMode(InputModeDef mode)
    {
        InputMode = mode;
        if(OnChangeInputMode != null)
        {
            OnChangeInputMode(InputMode);
        }
    }


    /// <summary>
    /// 指定時間以上長押ししているか
    /// </summary>
    /// <param name="startTime">押下時間</param>
    /// <param name="intervalTime">間隔時間</param>
    /// <param name="dir">方向指定</param>
    public bool CheckLongPress(float startTime, float intervalTime, Direction dir)
    {
        // Only the arrow key and the pad trigger of each direction count as holding it; when
        // neither is held, the timers are cleared and the result is false.
        switch (dir)
        {
            case Direction.Left:
                if (!(Input.GetKey(KeyCode.LeftArrow) || PadInput.GetTrigger(PadInput.TriggerLeft)))
                {
                    ResetLongPressTime(dir);
                    return false;
                }
                break;
            case Direction.Right:
                if (!(Input.GetKey(KeyCode.RightArrow) || PadInput.GetTrigger(PadInput.TriggerRight)))
                {
                    ResetLongPressTime(dir);
                    return false;
                }
                break;
            case Direction.Up:
                if (!(Input.GetKey(KeyCode.UpArrow) || PadInput.GetTrigger(PadInput.TriggerUp)))
                {
                    ResetLongPressTime(dir);
                    return false;
                }
                break;
            case Direction.Down:
                if (!(Input.GetKey(KeyCode.DownArrow) || PadInput.GetTrigger(PadInput.TriggerDown)))
                {
                    ResetLongPressTime(dir);
                    return false;
                }
                break;
        }

        // Time builds up only on frames where this is called, so it must be called every frame
        // while the direction is held.
        float deltaTime = Time.deltaTime;

        m_TriggerPressTime[(int)dir] += deltaTime;
        if (m_TriggerPressTime[(int)dir] < startTime)
        {
            return false;
        }

        // Example: startTime 0.5 and intervalTime 0.1 at 60 fps (deltaTime about 0.0167) return
        // false for about 30 frames. The interval timer starts on the frame the start time is
        // reached, and the first true comes about 6 frames later, then every 6 frames.
        m_LongPressIntervalTime[(int)dir] += deltaTime;
        if (m_LongPressIntervalTime[(int)dir] < intervalTime)
        {
            return false;
        }

        // Resetting to zero rather than subtracting drops any overshoot, so the repeat period
        // rounds up to whole frames.
        m_LongPressIntervalTime[(int)dir] = 0.0f;
        return true;
    }

    /// <summary>
    /// 長押し判定のリセット
    /// </summary>
    public void ResetLongPressTime(Direction dir)
    {
        m_TriggerPressTime[(int)dir] = 0;
        m_LongPressIntervalTime[(int)dir] = 0;
    }
}
