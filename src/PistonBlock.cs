/*
 * A Block whose piston points at one neighbouring cell and can be switched on and off.
 * SetBlockData works out the target cell from the direction and rotates the block to face it.
 * ChangePiston flips the logical state in m_IsPiston. m_IsOn records what the arm shows, and the
 * arm is animated between heights 0.36 and 0.9 only when the two differ.
 */
using UnityEngine;
using DG.Tweening;

public class PistonBlock : Block
{
    public enum PistonDirection
    {
        Top = 0,
        Right,
        Bottom,
        Left,
    }

    private PistonDirection m_PistonDic;
    public PistonDirection PistonDic { get { return this.m_PistonDic; } }

    private bool m_IsPiston;
    public bool IsPiston { get { return this.m_IsPiston; } }
    private bool m_IsOn;
    public bool IsOn { get { return this.m_IsOn; } }

    [SerializeField] private SpriteRenderer spritePiston;

    private int m_PistonCol;
    public int PistonCol { get { return this.m_PistonCol; } }
    private int m_PistonRow;
    public int PistonRow { get { return this.m_PistonRow; } }

    /// <summary>
    /// Unlike the base method, this assigns only the kind, so colour, pretty kind and HP keep their
    /// earlier or serialized values.
    /// </summary>
    public override void SetBlockData(BlockData info)
    {
        m_BlockKind = info.kind;
        m_PistonDic = (PistonDirection)info.piston_dir;
        // Top targets row y−1 and keeps the default rotation. Example: a piston at (3,5) facing
        // Right targets (4,5) and is turned 270°.
        switch (m_PistonDic)
        {
            case PistonDirection.Top:
                this.m_PistonCol = info.x;
                this.m_PistonRow = info.y - 1;
                break;
            case PistonDirection.Right:
                this.m_PistonCol = info.x + 1;
                this.m_PistonRow = info.y;
                this.transform.DOLocalRotate(new Vector3(0, 0, 270), 0);
                break;
            case PistonDirection.Bottom:
                this.m_PistonCol = info.x;
                this.m_PistonRow = info.y + 1;
                this.transform.DOLocalRotate(new Vector3(0, 0, 180), 0);
                break;
            case PistonDirection.Left:
                this.m_PistonCol = info.x - 1;
                this.m_PistonRow = info.y;
                this.transform.DOLocalRotate(new Vector3(0, 0, 90), 0);
                break;
        }
        this.m_IsPiston = info.is_piston == 1;
        this.m_IsOn = this.m_IsPiston;
        blockSprite.sprite = Resources.Load<Sprite>(Res.GetBlockPath(m_BlockKind, m_BlockColor, PrettyKind));
        // A tween with zero duration sets the arm straight to its extended height of 0.9.
        if (m_IsPiston)
            DOTween.To(() => 0.36f, (h) => spritePiston.size = new Vector2(0.64f, h), 0.9f, 0);
    }
    
    /// <summary>
    /// The logical state always flips. When isSuccess is false, the arm is not animated and m_IsOn
    /// lags behind. Example: an extended piston that fails leaves IsPiston false and IsOn true. The
    /// next successful call sets IsPiston true again, which matches IsOn, so nothing animates.
    /// </summary>
    public bool ChangePiston(bool isSuccess = true)
    {
        m_IsPiston = !m_IsPiston;
        if (!isSuccess)
            return m_IsPiston;
        if (m_IsOn == m_IsPiston)
            return m_IsPiston;
        if (m_IsPiston)
        {
            DOTween.To(() => 0.36f, (h) => spritePiston.size = new Vector2(0.64f, h), 0.9f, 0.3f);
            m_IsOn = true;
        }
        else
        {
            DOTween.To(() => 0.9f, (h) => spritePiston.size = new Vector2(0.64f, h), 0.36f, 0.3f);
            m_IsOn = false;
        }
        return m_IsPiston;
    }
}
