using System;

/// 는 블럭정보 데이터　베이스
[Serializable]
public class BlockData
{
    public int x;        // X좌표
    public int y;        // Y좌표
    public Block.Kind kind;    // 블럭종별
    public Goal.GoalType type;
    public Block.ColorType colorType;    // 색종류
    public int pretty; //이니셜 그림종류
    /// <summary>
    /// 1 means the gate starts locked; any other value means no key is needed.
    /// </summary>
    public int need_key; // 열쇠가 필요한지 체크
    public int HP;
    /// <summary>
    /// Cast to PistonBlock.PistonDirection: 0 Top, 1 Right, 2 Bottom, 3 Left.
    /// </summary>
    public int piston_dir;
    /// <summary>
    /// 1 means the piston starts extended.
    /// </summary>
    public int is_piston;
}
