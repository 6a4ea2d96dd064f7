/*
 * One cell of a 2x2 character made of four PrettyBlock instances. Each instance records its corner
 * and holds the same four corner references, so any cell can reach the whole group. Only the
 * UpLeft cell draws the character sprite, and ChangeFaceSprite and DamageEffect change or animate
 * that sprite.
 */
using UnityEngine;
using DG.Tweening;

public class PrettyBlock : Block
{
    public enum Placement
    {
        UpLeft,   //기준블럭위치
        UpRight,  //기준블럭위치
        DownLeft, //기준블럭위치
        DownRight,//기준블럭위치
    }

    private Placement       m_Placement;        // 블럭의 배치위치
    public Placement BlockPlacement { get { return m_Placement; } }        // 블럭의 배치위치

    PrettyBlock m_UpLeftBlock = null;
    PrettyBlock m_UpRightBlock = null;
    PrettyBlock m_DownLeftBlock = null;
    PrettyBlock m_DownRightBlock = null;
    public PrettyBlock UpLeftBlock { get { return m_UpLeftBlock; } }
    public PrettyBlock UpRightBlock { get { return m_UpRightBlock; } }
    public PrettyBlock DownLeftBlock { get { return m_DownLeftBlock; } }
    public PrettyBlock DownRightBlock { get { return m_DownRightBlock; } }

    public void SetPlacement(Placement place)
    {
        m_Placement = place;
        // The other three corners stay as grid cells but are not drawn, so the character's image
        // comes from UpLeft alone.
        blockSprite.enabled = place == Placement.UpLeft;
    }

    /// <summary>
    /// Goal.CheckGoal compares UpLeftBlock to tell whether two cells belong to the same character.
    /// </summary>
    public void SetAllPlacementBlock(PrettyBlock upleft, PrettyBlock upright, PrettyBlock downLeft, PrettyBlock downRight)
    {
        this.m_UpLeftBlock = upleft;
        this.m_UpRightBlock = upright;
        this.m_DownLeftBlock = downLeft;
        this.m_DownRightBlock = downRight;
    }

    public void ChangeFaceSprite(Character.FaceKind face)
    {
        blockSprite.sprite = Resources.Load<Sprite>(Res.GetCharaBlockPath(this.PrettyKind, face));
    }

    public void DamageEffect()
    {
        // Timeline: the sprite greys over 0.2 s, shakes in five 0.05 s steps ending at x 0.3,
        // spawns the damage effect offset by (+0.32, −0.32), waits 0.1 s, then hides the sprite.
        // The ease is linear.
        seqMove = DOTween.Sequence().
            Append(blockSprite.DOColor(Color.gray, 0.2f)).
            Append(blockSprite.transform.DOLocalMoveX(0.2f,0.05f)).
            Append(blockSprite.transform.DOLocalMoveX(-0.2f, 0.05f)).
            Append(blockSprite.transform.DOLocalMoveX(0.2f, 0.05f)).
            Append(blockSprite.transform.DOLocalMoveX(-0.2f, 0.05f)).
            Append(blockSprite.transform.DOLocalMoveX(0.3f, 0.05f)).
            AppendCallback(() =>
            {
                var obj = Instantiate(Resources.Load("Prefabs/GamePlay/Particle/BlockDamageEff") as GameObject);
                var pos = new Vector2(this.transform.position.x + 0.32f, this.transform.position.y - 0.32f);
                obj.transform.position = pos;
            }).
            AppendInterval(0.1f).
            AppendCallback(() =>
            {
                blockSprite.enabled = false;
            }).
            SetEase(Ease.Linear).
            SetLink(this.gameObject);
    }
}
