/*
 * Polls gamepad axes and buttons through Unity's Input manager and packs the result into an int
 * bitmask, one bit per Trigger constant. Check must run once per frame: it moves last frame's mask
 * into actionBitPadPrev and rebuilds s_PressedBit, which GetTrigger, GetTriggerNow and AnyTrigger
 * then read. The D-pad and left stick feed the same four direction bits, while the right stick has
 * its own. GetPadAnalogAxis and GetPadAngleAxisVal read Input directly, ignore the mask and prefer
 * the D-pad over the stick.
 */
using UnityEngine;

/// <summary>
/// パッドの入力を取得する
/// </summary>
public static class PadInput {

	/// <summary>
	/// 入力がパッドの時に使用する入力の一覧
	/// </summary>
	private const int InputPadHorizon				= 0;
	private const int InputPadVertical				= 1;
	private const int InputPadShiftLeft				= 2;
	private const int InputPadShiftRight			= 3;
	private const int InputPadButtonA				= 4;
	private const int InputPadButtonB				= 5;
	private const int InputPadButtonX				= 6;
	private const int InputPadButtonY				= 7;
	private const int InputPadMenu					= 8;
	private const int InputPadAnalogHorizon			= 9;
	private const int InputPadAnalogVertical		= 10;
	private const int InputPadTriggerLeft			= 11;
	private const int InputPadTriggerRight			= 12;
	private const int InputPadRStickHorizon			= 13;
	private const int InputPadRStickVertical		= 14;
	private const int InputPadSelect				= 15;

	/// <summary>
	/// Maps a trigger number to the bit that GetTrigger and GetTriggerNow test. Each entry equals
	/// its index except 11 and 12, which are swapped, so trigger 11 tests bit 12. A new array is
	/// built on every read.
	/// </summary>
	public static int[] DefaultAssign { get {
		return new [] { InputPadHorizon, InputPadVertical, InputPadShiftLeft, InputPadShiftRight, InputPadButtonA, InputPadButtonB, InputPadButtonX,
							  InputPadButtonY, InputPadMenu, InputPadAnalogHorizon, InputPadAnalogVertical, InputPadTriggerRight, InputPadTriggerLeft,
							  InputPadRStickHorizon, InputPadRStickVertical, InputPadSelect, TriggerRStickRight, TriggerButtonSelect };
	} } 


	/// <summary>
	/// 入力をチェックするタイプ
	/// </summary>
	public const int TriggerUp				    = 0;
    public const int TriggerDown			    = 1;
    public const int TriggerLeft			    = 2;
    public const int TriggerRight			    = 3;
    public const int TriggerButtonA		        = 4;
    public const int TriggerButtonB		        = 5; 
    public const int TriggerButtonX		        = 6; 
    public const int TriggerButtonY		        = 7; 
    public const int TriggerShiftLeft           = 8; //左
    public const int TriggerShiftRight          = 9; //右
    public const int TriggerMenu                = 10;
    public const int TriggerRightTrigger        = 11;
    public const int TriggerLeftTrigger         = 12;
    public const int TriggerRStickUp            = 13;
    public const int TriggerRStickDown          = 14;
    public const int TriggerRStickLeft          = 15;
    public const int TriggerRStickRight         = 16;
    public const int TriggerButtonSelect        = 17;

	/// <summary>
	/// Input manager names indexed by the InputPad constants; entries 11 and 12 name the same axis,
	/// which Check splits by sign.
	/// </summary>
	private static string[] PadConfig = new string[] {"XBOXHorizontal","XBOXVertical",
													  "XBOXButtonLB","XBOXButtonRB",
													  "XBOXButtonA","XBOXButtonB","XBOXButtonX","XBOXButtonY",
                                                      "XBOXMenu",
													  "XBOXAnalogHorizontal","XBOXAnalogVertical",
													  "XBOXTrigger","XBOXTrigger",
													  "XBOXRHorizontal","XBOXRVertical","XBOXSelect",
													  
	};

	/// <summary>
	/// s_PressedBit holds this frame's bits, shifted by the Trigger constants (0 to 17, so all fit
	/// in an int); actionBitPadPrev keeps the previous frame's mask for edge detection.
	/// </summary>
	private static int actionBitPadPrev = 0;
	private static int s_PressedBit = 0;

	//コントローラーのどの方向に傾いているかを判定する
	private const float TopRightDegLimit    = 50.0f;
	/// <summary>
	/// Sectors for the four-way test in Check, counter-clockwise from +x: up is 50 to 130 and down
	/// 230 to 310, both inclusive, left is the gap between them, and right is the rest, so each
	/// angle lands in exactly one sector.
	/// </summary>
	private const float TopLeftDegLimit     = 130.0f;
	private const float BottomRightDegLimit = 310.0f;
	private const float BottomLeftDegLimit  = 230.0f;

	//入力を離散化する角度の制限
	private const int RightCheckDegLimit  = 20;
	/// <summary>
	/// Upper bounds for the eight-way split in GetPadAngleAxisVal: straight directions get
	/// 40-degree sectors and diagonals get 50.
	/// </summary>
	private const int UpRightCheckDegLimit  = 70;
	private const int UpCheckDegLimit  = 110;
	private const int UpLeftCheckDegLimit  = 160;
	private const int LeftCheckDegLimit  = 200;
	private const int DownLeftCheckDegLimit  = 250;
	private const int DownCheckDegLimit  = 290;
	private const int DownRightCheckDegLimit  = 340;

	/// <summary>
	/// 各情報を更新する、必ずUpdate内等で呼び出してください
	/// </summary>
	public static void Check() 
	{
		// Saving before clearing lets GetTriggerNow compare this frame with the last; a second
		// Check in the same frame would make both masks equal.
		actionBitPadPrev = s_PressedBit;
		s_PressedBit = 0;
		// Any nonzero value counts, since there is no dead zone here; the sign picks the bit.
		float fHorizontal = Input.GetAxis(PadConfig[InputPadHorizon]);
		if(fHorizontal < 0)			{ s_PressedBit |= 1 << TriggerLeft; }
		if(fHorizontal > 0)			{ s_PressedBit |= 1 << TriggerRight; }
		float fVertical = Input.GetAxis(PadConfig[InputPadVertical]);
		if(fVertical > 0)			{ s_PressedBit |= 1 << TriggerUp; }
		if(fVertical < 0)			{ s_PressedBit |= 1 << TriggerDown; }
		
		//トリガー
		if(Input.GetAxis(PadConfig[InputPadTriggerLeft]) > 0)		{ s_PressedBit |= 1 << TriggerLeftTrigger; }
		// Positive values on the shared trigger axis set the left-trigger bit above, and negative
		// values set the right one here.
		if(Input.GetAxis(PadConfig[InputPadTriggerRight]) < 0)		{ s_PressedBit |= 1 << TriggerRightTrigger; }

		//Analog入力
		float rad;
		float x = Input.GetAxis(PadConfig[InputPadAnalogHorizon]);
		float y = Input.GetAxis(PadConfig[InputPadAnalogVertical]);
		// Zero on both axes is skipped, because Atan2(0,0) returns 0 and would read as right.
		if(x != 0.0f || y != 0.0f) {
			// Atan2 gives -180 to 180 degrees, and adding 360 to negatives maps this to 0 to 360;
			// for example (0,-1) gives -90, then 270, which is down.
			rad = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
			if(rad < 0.0f) { rad += 360.0f; }

			if(rad >= TopRightDegLimit && rad <= TopLeftDegLimit) 
			{
				s_PressedBit |= 1 << TriggerUp;
			}
			if(rad >= BottomLeftDegLimit && rad <= BottomRightDegLimit) 
			{
				s_PressedBit |= 1 << TriggerDown;
			}
			if(rad > TopLeftDegLimit && rad < BottomLeftDegLimit) 
			{
				s_PressedBit |= 1 << TriggerLeft;
			}
			// Right wraps around 0. For example, (1,1) is 45 degrees, below 50, so it sets only
			// the right bit, while (-1,1) is 135 and sets left.
			if((rad >= 0.0f && rad < TopRightDegLimit) || (rad > BottomRightDegLimit && rad <= 360.0f))
			{
				s_PressedBit |= 1 << TriggerRight;
			}
		}
		
		//Rスティック
		x = Input.GetAxis(PadConfig[InputPadRStickHorizon]);
		y = Input.GetAxis(PadConfig[InputPadRStickVertical]);
		// The same sector test as the left stick, but it writes the right-stick bits 13 to 16.
		if(x != 0.0f || y != 0.0f) {
			rad = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
			if(rad < 0.0f) { rad += 360.0f; }

			if(rad >= TopRightDegLimit && rad <= TopLeftDegLimit) 
			{
				s_PressedBit |= 1 << TriggerRStickUp;
			}
			if(rad >= BottomLeftDegLimit && rad <= BottomRightDegLimit) 
			{
				s_PressedBit |= 1 << TriggerRStickDown;
			}
			if(rad > TopLeftDegLimit && rad < BottomLeftDegLimit) 
			{
				s_PressedBit |= 1 << TriggerRStickLeft;
			}
			if((rad >= 0.0f && rad < TopRightDegLimit) || (rad > BottomRightDegLimit && rad <= 360.0f))
			{
				s_PressedBit |= 1 << TriggerRStickRight;
			}
		}

		//ボタン
		if(Input.GetButton(PadConfig[InputPadShiftLeft])) { s_PressedBit |= 1 << TriggerShiftLeft; }
		// Buttons are read as held state, so their bits stay set on every frame the button is
		// down.
		if(Input.GetButton(PadConfig[InputPadShiftRight])) { s_PressedBit |= 1 << TriggerShiftRight; }
		if(Input.GetButton(PadConfig[InputPadButtonA])) { s_PressedBit |= 1 << TriggerButtonA; }
		if(Input.GetButton(PadConfig[InputPadButtonB])) { s_PressedBit |= 1 << TriggerButtonB; }
		if(Input.GetButton(PadConfig[InputPadButtonX])) { s_PressedBit |= 1 << TriggerButtonX; }
		if(Input.GetButton(PadConfig[InputPadButtonY])) { s_PressedBit |= 1 << TriggerButtonY; }
		if(Input.GetButton(PadConfig[InputPadMenu])) { s_PressedBit |= 1 << TriggerMenu; }
		if(Input.GetButton(PadConfig[InputPadSelect])) { s_PressedBit |= 1 << TriggerButtonSelect; }
	}

	/// <summary>
	/// お好きなタイミングでボタンを押させたい時等に
	/// </summary>
	/// <param name="trigger">trigger.</param>
	public static bool GetTrigger(int trigger)
	{
		// Tests the bit that DefaultAssign maps the trigger to; a trigger outside 0 to 17 throws
		// IndexOutOfRangeException.
		int n = DefaultAssign[trigger];
		return (s_PressedBit & (1 << n)) != 0;
	}


	/// <summary>
	/// 指定した入力が現在使用されているか調べる
	/// </summary>
	/// <param name="trigger">trigger.</param>
	public static bool GetTriggerNow(int trigger)
	{
		int n = DefaultAssign[trigger];
		int base1 = (s_PressedBit & (1 << n));
		int base2 = (actionBitPadPrev & (1 << n));
		// True only on the first frame a bit is set: base1 is then nonzero, so base2 & base1 is
		// zero exactly when last frame's bit was clear.
		return (s_PressedBit & (1 << n)) != 0 && (base2 & base1) == 0;
	}


	/// <summary>
	/// どれか一つに使っていればtrue
	/// </summary>
	/// <value><c>true</c> if any trigger; otherwise, <c>false</c>.</value>
	public static bool AnyTrigger {
		// Covers every bit, including stick directions, as of the last Check call.
		get { return s_PressedBit != 0; }
	}


    /// <summary>
    /// パッドのアナログスティックの情報
    /// </summary>
	public static Vector2 GetPadAnalogAxis()
	{
		// Raw D-pad values win whenever either is nonzero; otherwise the smoothed left-stick
		// values are returned unchanged, magnitudes included.
		float x = Input.GetAxisRaw(PadConfig[InputPadHorizon]);
		float y = Input.GetAxisRaw(PadConfig[InputPadVertical]);

		//十字キーが使われたらそれ優先
		if(x != 0.0f || y != 0.0f) { return new Vector2(x,y); }
		
		//アナログスティックが使われたらそれを利用
		x = Input.GetAxis(PadConfig[InputPadAnalogHorizon]);
		y = Input.GetAxis(PadConfig[InputPadAnalogVertical]);
		return new Vector2(x,y);
	}

	//スティックを傾けた向き 8方向
	private static readonly Vector2Int InputAxisUp = Vector2Int.up;
	private static readonly Vector2Int InputAxisUpRight = Vector2Int.up + Vector2Int.right;
	private static readonly Vector2Int InputAxisUpLeft = Vector2Int.up + Vector2Int.left;
	private static readonly Vector2Int InputAxisDown = Vector2Int.down;
	private static readonly Vector2Int InputAxisDownRight = Vector2Int.down + Vector2Int.right;
	private static readonly Vector2Int InputAxisDownLeft = Vector2Int.down + Vector2Int.left;
	private static readonly Vector2Int InputAxisRight = Vector2Int.right;
	private static readonly Vector2Int InputAxisLeft = Vector2Int.left;

	/// <summary>
	/// 移動を離散値で取得 十字キー優先
	/// </summary>
	/// <returns></returns>
	public static Vector2Int GetPadAngleAxisVal()
	{
		float x = Input.GetAxisRaw(PadConfig[InputPadHorizon]);
		float y = Input.GetAxisRaw(PadConfig[InputPadVertical]);

		// Casting to int truncates toward zero, so only whole values such as -1 or 1 survive.
		if(x != 0.0f || y != 0.0f) { return new Vector2Int((int)x, (int)y); }

		//上下左右の情報
		Vector2Int move = Vector2Int.zero;

		//アナログスティックの入力を取得
		x = Input.GetAxis(PadConfig[InputPadAnalogHorizon]);
		y = Input.GetAxis(PadConfig[InputPadAnalogVertical]);
		if(x != 0.0f || y != 0.0f) {
			//入力を角度に変換
			float rad = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
			// Negative angles shift into 0 to 360. For example, (1,1) is 45 degrees, in (20,70],
			// giving (1,1), and (0,-1) is 270, in (250,290], giving (0,-1); with no stick input
			// the result stays zero.
			if(rad < 0.0f) { rad += 360.0f; }

			//角度をいずれかの方向に離散化
			if(20 < rad && rad <= UpRightCheckDegLimit) { move = InputAxisUpRight; }
			if(UpRightCheckDegLimit < rad && rad <= UpCheckDegLimit) { move = InputAxisUp; }
			if(UpCheckDegLimit < rad && rad <= UpLeftCheckDegLimit) { move = InputAxisUpLeft; }
			if(UpLeftCheckDegLimit < rad && rad <= LeftCheckDegLimit) { move = InputAxisLeft; }
			if(LeftCheckDegLimit < rad && rad <= DownLeftCheckDegLimit) { move = InputAxisDownLeft; }
			if(DownLeftCheckDegLimit < rad && rad <= DownCheckDegLimit) { move = InputAxisDown; }
			if(DownCheckDegLimit < rad && rad <= DownRightCheckDegLimit) { move = InputAxisDownRight; }
			// Right covers both ends of the circle, above 340 and up to 20, because the angle
			// wraps at 0.
			if((DownRightCheckDegLimit < rad && rad <= 360) || (0 <= rad && rad <= 20)) { move = InputAxisRight; }
		}

		return move;
	}

}
