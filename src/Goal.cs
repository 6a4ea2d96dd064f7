/*
 * An exit gate, set up from BlockData, that decides whether a pair of pretty blocks may pass and
 * whether key blocks open its lock. SetGoalData fixes the lock state, the required pretty kind,
 * the grid cell and, for the Goal kind, two gate cells. CheckGoal and CheckUnLock only test and
 * change no state. UnlockGoal does the visual opening and clears the lock flag that CheckGoal
 * reads.
 */
using DG.Tweening;
using UnityEngine;

public class Goal : MonoBehaviour
{
    public enum GoalType
    {
        Normal = 0,
        Left = 1,
        Center = 2,
        Right = 3,
    }
   
    [SerializeField] private Block.Kind             m_BlockKind;

    [SerializeField]
    private SpriteRenderer m_SpriteGate;
    [SerializeField]
    private SpriteRenderer m_SpriteLock;
    [SerializeField]
    private SpriteRenderer m_SpriteShutter;

    private GoalType                m_GoalType;      //골그림기호
    private int                     m_PrettyKind;      //미니캐릭터종류

    private bool m_IsGoal;      //캐릭터 골 들어간지 판단한다. 
    private bool m_IsNeedKey; //열쇄가 필요한 문인지 체ㅋ
    private bool m_IsLock;
    public Block.Kind BlockKind { get { return m_BlockKind; } }        //블럭종류》블럭데이터
    public int PrettyKind { get { return m_PrettyKind; } }          // 미니캐릭터

    public bool IsGoal { get { return m_IsGoal; } }
    public bool IsNeedKey { get { return m_IsNeedKey; } }          // iskey check
    public bool IsLock {get { return m_IsLock; }  }

    private int col;
    private int row;
    public int Col { get { return col; } }//x좌표
    public int Row { get { return row; } }//y좌표

    //게이트의 좌표배치
    private int m_GoalPos1X;
    private int m_GoalPos1Y;
    private int m_GoalPos2X;
    private int m_GoalPos2Y;

    public int GoalPos1X { get { return m_GoalPos1X; } }   //위치블럭배치
    public int GoalPos1Y { get { return m_GoalPos1Y; } }   //위치블럭배치
    public int GoalPos2X { get { return m_GoalPos2X; } }   //위치블럭배치
    public int GoalPos2Y { get { return m_GoalPos2Y; } }   //위치블럭배치

    public void SetCoordinate(int x, int y)
    {
        col = x;
        row = y;
    }

    /// <summary>
    /// Passes only when both blocks exist, the gate is unlocked, both are Pretty, IsGoal is false,
    /// each PrettyKind matches the gate's kind, and both share the same UpLeftBlock. A gate kind of
    /// 0 accepts any pretty kind. Example: a gate of kind 2 rejects a block of kind 3, and a gate
    /// of kind 0 accepts it.
    /// </summary>
    public bool CheckGoal(PrettyBlock block, PrettyBlock block2)
    {
        if (block == null || block2 == null)
        {
            return false;
        }

        if (m_IsLock)
        {
            return false;
        }
        if (block.BlockKind != Block.Kind.Pretty ||
            block2.BlockKind != Block.Kind.Pretty)
        {
            return false;
        }
        if (IsGoal)
        {
            return false;
        }
        if (block.PrettyKind != m_PrettyKind && m_PrettyKind != 0)
        {
            return false;
        }
        if (block2.PrettyKind != m_PrettyKind && m_PrettyKind != 0)
        {
            return false;
        }

        // Sharing UpLeftBlock means the two blocks are parts of the same 2x2 character.
        if (block.UpLeftBlock != block2.UpLeftBlock)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// True only for a locked gate with at least one Key block among the two; null arguments are
    /// skipped. It does not unlock anything itself.
    /// </summary>
    public bool CheckUnLock(Block block1,Block block2)
    {
        if (m_IsLock == false)
            return false;
        if(block1 != null && block1.BlockKind == Block.Kind.Key)
        {
            return true;
        }
        if(block2 != null && block2.BlockKind == Block.Kind.Key)
        {
            return true;
        }

        return false;
    }

    public void UnlockGoal()
    {
        m_SpriteLock.enabled = false;
        // The shutter slides up by its own sprite height over 0.5 s. m_IsLock is cleared at once,
        // so CheckGoal can pass before the animation ends.
        m_SpriteShutter.transform.DOLocalMoveY(m_SpriteShutter.size.y, 0.5f);
        Res.Play(Res.SE.ShutterOpen);
        m_IsLock = false;
    }

    public void SetGoalData(BlockData info)
    {
        m_BlockKind = info.kind;
        // Only need_key == 1 locks the gate; any other value leaves it open, with the lock and
        // shutter sprites hidden.
        m_IsNeedKey = info.need_key == 1;
        m_SpriteLock.enabled = m_IsNeedKey;
        m_SpriteShutter.enabled = m_IsNeedKey;
        m_IsLock = m_IsNeedKey;
        m_PrettyKind = info.pretty;
        m_GoalType = info.type;
        SetCoordinate(info.x, info.y);

        switch (m_BlockKind)
        {

            // A Goal covers its own cell and the cell to its right; for example (4,7) gives (4,7)
            // and (5,7). Other kinds leave both gate positions at 0.
            case Block.Kind.Goal:
                m_GoalPos1X = this.col;
                m_GoalPos1Y = this.row;
                m_GoalPos2X = this.col + 1;
                m_GoalPos2Y = this.row;
                break;

        }
        m_SpriteGate.sprite = Resources.Load<Sprite>(Res.GetExitPath(m_GoalType));
    }
}
