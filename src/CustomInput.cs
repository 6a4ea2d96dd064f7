/*
 * Tracks frame by frame whether the player last used the mouse or the keyboard, and answers
 * per-action key queries by matching the key combinations that InputDef maps to each ActType.
 * Update must run every frame: it compares the stored mouse position with the current one before
 * overwriting it, and it calls PadInput.Check. IsKeyDown, IsKeyPress and IsKeyRelease share one
 * matching rule: an action fires when every key of any one of its combinations passes that
 * method's test.
 */
using UnityEngine;
using ZalneLia.Foundation;


//カスタム入力
public class CustomInput : ZLSingletonBehaviour<CustomInput>
{
    //入力タイプ
    InputDef.InputType inputType = InputDef.InputType.Keyboard;
    public InputDef.InputType InputType { get { return inputType; } }
    //マウスの位置
    Vector3 currentMousePosition = Vector3.zero; 
    /// <summary>
    /// スクリーン座標におけるマウスの位置
    /// </summary>
    public Vector3 ScreenMousePosition { get { return currentMousePosition; } }

    /// <summary>
    /// ワールド座標におけるマウスの位置
    /// </summary>
    public Vector3 WorldMousePosition { get { return Camera.main.ScreenToWorldPoint(currentMousePosition); } }

    void Update()
    {
        //入力タイプ更新処理
        if (inputType == InputDef.InputType.Keyboard)
        {
            //マウス入力の
            if (currentMousePosition != Input.mousePosition || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
            {
                inputType = InputDef.InputType.Mouse;
            }
        }
        else
        {
            // anyKeyDown is also true for mouse clicks, so the three mouse buttons are excluded
            // and only a real key press switches back to Keyboard.
            if (Input.anyKeyDown && !Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(2))
            {
                inputType = InputDef.InputType.Keyboard;
            }
        }
        // Stored after the checks so that the next frame's comparison sees this frame's position.
        currentMousePosition = Input.mousePosition;

        PadInput.Check();
    }

    /// <summary>
    /// 入力のキーダウン
    /// </summary>
    public bool IsKeyDown(InputDef.ActType actType)
    {
        InputDef.KeyComplex[] keySets = actType.ToKeySet();  //入力setを取得
        foreach (var keySet in keySets)
        {
            bool everyPush = true; //同時押し判定
            for (int i = 0; i < keySet.keys.Length; i++)
            {
                // For a two-key combination such as W+A, GetKeyDown needs both keys to go down in
                // the same frame; a combination with no keys stays true and always matches.
                everyPush &= Input.GetKeyDown(keySet.keys[i]);
            }
            if (everyPush)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 入力のキーホールド
    /// </summary>
    public bool IsKeyPress(InputDef.ActType actType)
    {
        InputDef.KeyComplex[] keySets = actType.ToKeySet();  //入力setを取得
        foreach (var keySet in keySets)
        {
            bool everyPush = true; //同時押し判定
            for (int i = 0; i < keySet.keys.Length; i++)
            {
                everyPush &= Input.GetKey(keySet.keys[i]);
            }
            if (everyPush)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 入力のキーアップ
    /// </summary>
    public bool IsKeyRelease(InputDef.ActType actType)
    {
        InputDef.KeyComplex[] keySets = actType.ToKeySet();  //入力setを取得
        foreach (var keySet in keySets)
        {
            bool everyPush = true; //同時押し判定
            for (int i = 0; i < keySet.keys.Length; i++)
            {
                everyPush &= Input.GetKeyUp(keySet.keys[i]);
            }
            if (everyPush)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    ///4方向同時押しチェック
    /// </summary>
    public bool IsKeyPressDiagonal()
    {
        // True only while all four diagonal actions are held, for example with all four arrow
        // keys, with W, A, S and D, or with Keypad7, 9, 3 and 1.
        return IsKeyPress(InputDef.ActType.RightUp) && IsKeyPress(InputDef.ActType.RightDown) && IsKeyPress(InputDef.ActType.LeftDown) && IsKeyPress(InputDef.ActType.LeftUp);
    }
}
