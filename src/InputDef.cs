/*
 * Defines the input modes and game actions and maps each action to the keys that trigger it.
 * KeySetArray holds one KeyAssign per ActType, looked up by the enum's integer value through
 * ToKeySet; each KeyAssign lists alternative KeyComplex combinations, and a combination requires
 * every key in it at once.
 */
using UnityEngine;

// 入力定義群
public static class InputDef
{
    //入力タイプ
    public enum InputType
    {
        /// <summary>
        /// CustomInput switches between these two according to whichever device was used last.
        /// </summary>
        Keyboard,   //キーボード
        Mouse,      //マウス
    }

    // 行動タイプ
    public enum ActType
    {
        /// <summary>
        /// Declaration order is the index into KeySetArray, so adding, removing or reordering
        /// members needs the same change there.
        /// </summary>
        Decide,     // 決定
        Back,       // 戻る
        Undo,       // 一つ戻る:次元ステージ用
        Left,       // 左
        Right,      // 右
        Up,         // 上
        Down,       // 下
        /// <summary>
        /// Back and Pause both include Escape, so one Escape press satisfies both actions.
        /// </summary>
        Pause,      // ポーズ
        Dash,       // ダッシュ
        /// <summary>
        /// The four diagonals are matched by two keys held together or by a single numpad key.
        /// </summary>
        LeftUp,
        RightUp,
        RightDown,
        LeftDown,
    }

    /// <summary>
    /// 入力キー
    /// </summary>
    public class KeyAssign
    {
        //入力set
        public KeyComplex[] keyComplexes;

        /// <summary>
        /// 同時押し対応コンストラクタ
        /// </summary>
        public KeyAssign(params KeyComplex[] keyComplex)
        {
            // These are alternatives: the action fires when any one of these combinations is
            // satisfied.
            keyComplexes = keyComplex;
        }
    }


    /// <summary>
    /// 同時押しの入力
    /// </summary> 
    public class KeyComplex
    {
        //同時押しキー入力
        public KeyCode[] keys;

        /// <summary>
        /// 同時押し用コンストラクタ
        /// </summary>
        /// <param name="keys">キー入力</param>
        public KeyComplex(params KeyCode[] keys)
        {
            // The params array is stored as given; with no keys, a combination has nothing to fail
            // and CustomInput treats it as matched.
            this.keys = keys;
        }
    }

    /// <summary>
    /// 入力キー定義データ
    /// </summary>
    public static readonly KeyAssign[] KeySetArray = new KeyAssign[]
    {

        // Decide
        new KeyAssign(
            new KeyComplex(KeyCode.Return),
            new KeyComplex(KeyCode.KeypadEnter)),

        // Back
        new KeyAssign(
            new KeyComplex(KeyCode.Escape),
            new KeyComplex(KeyCode.KeypadMinus)),

        // Undo
        new KeyAssign(
            new KeyComplex(KeyCode.LeftShift),
            new KeyComplex(KeyCode.RightShift),
            new KeyComplex(KeyCode.KeypadPlus)),

        // Left
        new KeyAssign(
            new KeyComplex(KeyCode.LeftArrow),
            new KeyComplex(KeyCode.A),
            new KeyComplex(KeyCode.Keypad4)),

        // Right
        new KeyAssign(
            new KeyComplex(KeyCode.RightArrow),
            new KeyComplex(KeyCode.D),
            new KeyComplex(KeyCode.Keypad6)),

        // Up
        new KeyAssign(
            new KeyComplex(KeyCode.UpArrow),
            new KeyComplex(KeyCode.W),
            new KeyComplex(KeyCode.Keypad8)),


        // Down
        new KeyAssign(
            new KeyComplex(KeyCode.DownArrow),
            new KeyComplex(KeyCode.S),
            new KeyComplex(KeyCode.Keypad2)),

        // Pause
        new KeyAssign(
           new KeyComplex(KeyCode.Escape)),

        // Dash
        new KeyAssign(
            new KeyComplex(KeyCode.LeftControl),
            new KeyComplex(KeyCode.RightControl)),

        //LeftUp
        new KeyAssign(
            new KeyComplex(KeyCode.LeftArrow,KeyCode.UpArrow),
            new KeyComplex(KeyCode.W,KeyCode.A),
            new KeyComplex(KeyCode.Keypad7)),
        //RightUp
        new KeyAssign(
            new KeyComplex(KeyCode.RightArrow,KeyCode.UpArrow),
            new KeyComplex(KeyCode.W,KeyCode.D),
            new KeyComplex(KeyCode.Keypad9)),

        //RightDown
        new KeyAssign(
            new KeyComplex(KeyCode.RightArrow,KeyCode.DownArrow),
            new KeyComplex(KeyCode.S,KeyCode.D),
            new KeyComplex(KeyCode.Keypad3)),

        //LeftDown
        new KeyAssign(
            new KeyComplex(KeyCode.LeftArrow,KeyCode.DownArrow),
            new KeyComplex(KeyCode.S,KeyCode.A),
            new KeyComplex(KeyCode.Keypad1)),
    };

    /// <summary>
    /// ActTypeに対応したKeyCodeの配列を取得
    /// </summary>
    public static KeyComplex[] ToKeySet(this ActType self)
    {
        // (int)self indexes the 13 entries directly, so an ActType value outside 0 to 12 throws
        // IndexOutOfRangeException.
        var keyAssign = KeySetArray[(int)self];
        return keyAssign.keyComplexes;
    }
}
