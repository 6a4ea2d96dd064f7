/*
 * A grid block that loads its sprite from BlockData, keeps its grid position, reacts to pointer
 * events and animates moving and removal with DOTween. Clicking a coloured Normal block hands it
 * to EscapeManager.SelectBlock. Hovering a Normal block asks the manager to blink connected
 * blocks, and leaving any block asks it to stop. The IsBlink setter drives a shader pulse through
 * a coroutine. Move tweens share seqMove, so each new move kills the one before it. The delete
 * sequences end by destroying the GameObject, and Box blocks lose HP through DamageBlock.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Escape;

/// 는 ■블럭 클라스
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(SpriteRenderer))]
public class Block : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// ■블럭종류
    public enum Kind
    {
        None = 0,
        Normal = 1,
        Pretty = 2,
        UnBreak = 3,
        UnMove = 4,
        Key = 5,
        Danger = 6,
        Goal = 7,
        DangerUnMove = 8,
        Box = 9,
        Piston = 10,
    }

    public enum ColorType
    {
        None = 0,
        Purple = 1,
        Green = 2,
        Red = 3,
        Yellow = 4,
        Blue = 5,
        LightBlue = 6,
        RandoomColor = 7,

        /// <summary>
        /// Count has the same value as RandoomColor, so both names stand for 7, and ToString on
        /// that value may give either name.
        /// </summary>
        Count = 7,
    }



    [SerializeField]
    protected Kind m_BlockKind;    //블럭종류  
    public Kind BlockKind { get { return m_BlockKind; } }        //블럭종류

    [SerializeField]
    protected ColorType m_BlockColor;    //블럭그림기호  
    public ColorType colorType { get { return m_BlockColor; } }        //블럭그림기호

    [SerializeField] protected SpriteRenderer blockSprite;
    protected int m_PrettyKind;
    public int PrettyKind { get { return m_PrettyKind; } }        //블럭그림기호
    [SerializeField]
    protected int m_HP;

    private bool isBlink = false;
    /// <summary>
    /// Setting true starts ReflectRoutine and keeps its handle. Setting false stops the stored
    /// coroutine and puts the light width back to 0 through ResetColor.
    /// </summary>
    public bool IsBlink
    {
        set
        {
            isBlink = value;
            if(isBlink == false)
            {
                if(null != reflectionRoutine)
                {
                    StopCoroutine(reflectionRoutine);
                }
                ResetColor();
            }
            else
            {
                reflectionRoutine = StartCoroutine(ReflectRoutine());
            }
        }
    }
    private const string ShaderKeyLightWidth = "_LightWidth";
    public void ResetColor()
    {
        // Zero is the value the pulse starts from, and the value the block returns to when
        // blinking stops.
        blockSprite.material.SetFloat(ShaderKeyLightWidth, 0);
    }

    private Coroutine reflectionRoutine;
    /// <summary>
    /// Loops until it is stopped from outside. The width is |sin(1.5t)|, so it stays in [0,1] and
    /// repeats about every 2.09 s; at t = 1 s it is about 0.997.
    /// </summary>
    private System.Collections.IEnumerator ReflectRoutine()
    {
       
        float countTime = 0;
        while (true)
        {
            countTime += UnityEngine.Time.deltaTime;
            blockSprite.material.SetFloat(ShaderKeyLightWidth, Mathf.Abs(Mathf.Sin(1.5f * countTime)));
            yield return null;
        }
    }

    protected int col;
    public int Col { get { return col; } }//x좌표
    protected int row;
    public int Row { get { return row; } }//y좌표
    /// <summary>
    /// x is stored as the column and y as the row.
    /// </summary>
    public void SetCoordinate(int x, int y)
    {
        col = x;
        row = y;
    }
    /// <summary>
    /// A plain flag with no logic of its own; it keeps its value until it is assigned again.
    /// </summary>
    protected bool isExplored = false; // 이미 탐색한 블록인지 체크
    public bool IsExplored
    {
        get
        {
            return isExplored;
        }
        set
        {
            isExplored = value;
        }
    }

    protected Sequence             seqMove;
    protected Sequence             seq_Delete;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only Normal blocks whose colour is not None are sent to the manager; clicks on every
        // other kind do nothing.
        switch (m_BlockKind)
        {
            case Kind.Normal:
               if(colorType != ColorType.None)
                {
                    EscapeManager.Instance.SelectBlock(this);
                }
                   
                break;
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        if(this.m_BlockKind == Kind.Normal)
        {
            EscapeManager.Instance.BlinkConnectBlock(this);
        }
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        // Unlike OnPointerEnter, this runs for every kind, so leaving any block clears the
        // blinking.
        EscapeManager.Instance.UnBlinkBlock();
    }

    /// <summary>
    /// The sprite path is built after the fields are assigned, so it uses the new kind, colour and
    /// pretty values.
    /// </summary>
    public virtual void SetBlockData(BlockData info)
    {
        m_BlockKind = info.kind;
        m_BlockColor = info.colorType;
        m_PrettyKind = info.pretty;
        m_HP = info.HP;
        blockSprite.sprite = Resources.Load<Sprite>(Res.GetBlockPath(m_BlockKind, m_BlockColor, this.PrettyKind));
    }

    public void SetOrderInLayer(int orderID)
    {
        blockSprite.sortingOrder = orderID;
    }

    /// <summary>
    /// Kill(false) leaves the block where the interrupted tween stopped, and the new 0.3 s move
    /// starts from there. SetLink ends the tween when the GameObject is destroyed.
    /// </summary>
    public void MoveBlock(Vector3 pos)
    {
        if (seqMove != null)
        {
            seqMove.Kill(false);
        }
        seqMove = DOTween.Sequence().Append(this.transform.DOLocalMove(pos, 0.3f)).
            SetEase(Ease.InCirc).
            SetLink(this.gameObject);
    }

    public void DownMoveBlock(Vector3 pos)
    {
        if (seqMove != null)
        {
            seqMove.Kill(false);
        }
        // The block moves past the target and then settles back. For a target y of 2.0, it goes to
        // 1.84 in 0.3 s and then up to 2.0 in 0.1 s.
        Vector3 overshoot = pos;
        overshoot.y -= 0.16f;
        seqMove = DOTween.Sequence().Append(this.transform.DOLocalMove(overshoot, 0.3f))
            .Append(this.transform.DOLocalMove(pos, 0.1f)).
            SetEase(Ease.InCirc).
            SetLink(this.gameObject);
    }

    public void DeleteBlockEffect()
    {
        // A non-null seq_Delete means a deletion is already running, so repeated calls do not
        // spawn effects twice or queue a second Destroy.
        if (seq_Delete != null)
        {
            return;
        }
        // Timeline: a circle effect at the start, a shrink to 0.8 over 0.2 s, a star effect, a
        // shrink to zero over 0.2 s, then Destroy at 0.4 s.
        seq_Delete = DOTween.Sequence().OnStart(() => {
            var pEft = Instantiate(Resources.Load<GameObject>("Prefabs/GamePlay/Particle/BlockCirlsEff"));
            pEft.transform.position = this.transform.position;
            pEft.transform.SetLocalZ(-10.0f);
        }).
        Append(this.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.2f)).
        AppendCallback(() => {
            var pEft = Instantiate(Resources.Load<GameObject>("Prefabs/GamePlay/Particle/BlockStarEff"));
            pEft.transform.position = this.transform.position;
            pEft.transform.SetLocalZ(-10.0f);
        }).
        Append(this.transform.DOScale(new Vector3(0.0f, 0.0f, 0.0f), 0.2f)).
        AppendCallback(() =>
        {
            Destroy(this.gameObject);
            return;
        });
    }

    public void DeleteCountMission(Vector3 missionPos)
    {
        // This has no guard and overwrites seq_Delete. Each Join attaches to the star callback at
        // 0.2 s, so the flight to missionPos and the 1080° spin (three turns) run together from
        // 0.2 to 0.7 s. The last callback then spawns a circle effect at the mission point and
        // destroys the block.
        seq_Delete = DOTween.Sequence().OnStart(() => {
            var pEft = Instantiate(Resources.Load<GameObject>("Prefabs/GamePlay/Particle/BlockCirlsEff"));
            pEft.transform.position = this.transform.position;
        }).
        Append(this.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.2f)).
        AppendCallback(() => {
            var pEft = Instantiate(Resources.Load<GameObject>("Prefabs/GamePlay/Particle/BlockStarEff"));
            pEft.transform.position = this.transform.position;
        }).
        Join(this.transform.DOMove(missionPos, 0.5f)).
        Join(this.transform.DOLocalRotate(new Vector3(0, 0, 1080),0.5f, RotateMode.FastBeyond360))
        .AppendCallback(() =>
        {
            var pEft = Instantiate(Resources.Load<GameObject>("Prefabs/GamePlay/Particle/BlockCirlsEff"));
            pEft.transform.position = this.transform.position;
            Destroy(this.gameObject);
            return;
        });
    }

    public bool DamageBlock()
    {
        // Only Box blocks take damage; every other kind returns false and keeps its HP.
        if (this.BlockKind != Kind.Box)
            return false;
        // Example: with HP 2, the first call leaves 1, swaps in the damaged sprite and returns
        // false, and the second call returns true. A Box whose HP starts at 0 or below returns
        // true on the first call.
        m_HP--;
        if (m_HP <= 0)
            return true;
        this.blockSprite.sprite = Resources.Load<Sprite>(Res.GetDamageBlockPath());
        return false;
    }
}
