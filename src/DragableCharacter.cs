/*
 * Makes a Character's stand image draggable inside its parent rect and lets callers cycle its
 * faces and unlocked costumes. SetCharacter builds the face list, attaches a DragableImage to the
 * base and costume images so their pointer events reach this component, and resets the costume
 * index. SetUnlockCostumes must supply the costume IDs before ChangeCostume is used. Dragging
 * moves this object's anchored position, and clicks, drags and costume changes are reported
 * through the OnClick, OnCharaDrag and OnChangeCostume delegates.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// ドラッグ可能なキャラクター
/// </summary>
public class DragableCharacter : MonoBehaviour
{

    /// <summary>
    /// 表情
    /// </summary>
    public enum FaceKind
    {
        Normal,
        Smile,
        Shame,
        Count
    }

    /// <summary>
    /// Checked at the start of each drag step; pointer-down clicks are reported whether or not it
    /// is set.
    /// </summary>
    public bool EnableDrag = false;
    public CharacterDef.Chara CharaType = CharacterDef.Chara.Kanon;

    public Character TargetCharacter { get; private set; }          // 対象のCharacter
    public int FaceCount { get { return m_Faces.Count; } }          // 今のキャラクターが持つ表情の Count
    /// <summary>
    /// True only with two or more unlocked costumes, because cycling through a single costume
    /// changes nothing.
    /// </summary>
    public bool CanSwitchCostume { get { return m_UnlockCostumes.Count > 1; } }   // 着せ替えが可能ならtrue

    // 表情・着せかえに関する情報
    private int m_FaceIndex = 0;
    private int m_CostumeIndex = 0;
    private List<FaceKind> m_Faces = new List<FaceKind>();
    private List<int> m_UnlockCostumes = new List<int>();   //　開放している服

    // ドラッグイベント
    public Action<DragableCharacter> OnClick = null;
    public Action<RectTransform> OnCharaDrag = null;
    public Action<DragableCharacter, int> OnChangeCostume = null; // int: costumeID    

    // 立絵関係
    private Image m_ImgBase = null;
    private Image m_ImgCostume = null;

    // ドラッグ関係
    private RectTransform rectTransform;
    private RectTransform parentTransform;
    private Vector2 m_PrevPosition;
    private Vector2 m_PrevDragPosition;


    //---------------------------------

    private void Awake()
    {
        this.rectTransform = GetComponent<RectTransform>();
        // Requires a parent that has a RectTransform, because drag positions are measured in its
        // local space.
        this.parentTransform = transform.parent.GetComponent<RectTransform>();
    }

    /// <summary>
    /// ドラッグ可能なキャラクターを設定
    /// </summary>
    /// <param name="chara"></param>
    public void SetCharacter(Character chara, CharacterDef.Chara charaType)
    {
        this.TargetCharacter = chara;
        this.CharaType = charaType;

        // Normal always goes first, so the list is never empty and index 0 is the normal face.
        this.m_Faces.Add(FaceKind.Normal);
        if(this.TargetCharacter.HasSmile ) this.m_Faces.Add(FaceKind.Smile);
        if(this.TargetCharacter.HasShame ) this.m_Faces.Add(FaceKind.Shame);

        this.InitCharacerImageDragable( chara );

        // 着せかえ初期化
        this.m_CostumeIndex = 0;
        this.SetCharacterImageDragable();
    }

    /// <summary>
    /// 解放している服を設定
    /// </summary>
    /// <param name="unlockCostumeIDs"></param>
    public void SetUnlockCostumes( List<int> unlockCostumeIDs )
    {
        this.m_UnlockCostumes.Clear();
        foreach ( int id in unlockCostumeIDs )
        {
            this.m_UnlockCostumes.Add( id );
        }
    }

    /// <summary>
    /// キャラクターの立絵のドラッグ処理を初期化
    /// </summary>
    /// <param name="chara"></param>
    private void InitCharacerImageDragable( Character chara )
    {
        // キャラクター
        this.m_ImgBase = chara.transform.FindChildComponent<Image>("imgBase");
        // A threshold of 1 lets only fully opaque pixels catch pointer hits, so the transparent
        // margins around the figure do not start drags.
        this.m_ImgBase.alphaHitTestMinimumThreshold = 1;
        DragableImage baseDragable = this.m_ImgBase.gameObject.AddComponent<DragableImage>();
        baseDragable.OnCharaBeginDrag = this.OnBeginDrag;
        baseDragable.OnCharaDrag = this.OnDrag;
        baseDragable.OnCharaClick = this.OnPointerDown;

        // 服
        this.m_ImgCostume = chara.transform.FindChildComponent<Image>("imgCostume");
        this.m_ImgCostume.alphaHitTestMinimumThreshold = 1;
        DragableImage costumeDragable = this.m_ImgCostume.gameObject.AddComponent<DragableImage>();
        costumeDragable.OnCharaBeginDrag = this.OnBeginDrag;
        costumeDragable.OnCharaDrag = this.OnDrag;
        costumeDragable.OnCharaClick = this.OnPointerDown;
    }

    /// <summary>
    /// ドラッグ用立ち絵の表示を変更
    /// </summary>
    public void ChangeCharacterFace()
    {
        // Needs at least two faces; with only Normal there is nothing to switch to.
        if (this.TargetCharacter == null || this.m_Faces.Count <= 1) return;

        // Wraps around: with faces Normal, Smile, Shame and index 2, (2+1)%3 gives 0, which is
        // Normal again.
        this.m_FaceIndex = (this.m_FaceIndex + 1) % this.FaceCount;

        FaceKind face = this.m_Faces[this.m_FaceIndex];
        Character chara = this.TargetCharacter;
        switch(face) {
            case FaceKind.Normal:   chara.ToNormal(0);      break;
            case FaceKind.Smile:    chara.ToSmile(0);       break;
            case FaceKind.Shame:    chara.ToShame(0);       break;
            default:                chara.ToNormal(0);      break;
        }
    }

    /// <summary>
    /// 服の差分を変更
    /// </summary>
    public void ChangeCostume()
    {
        if (this.TargetCharacter == null) return;

        // 選択されているキャラクターがアクティブになる服があるので予め有効化する
        this.TargetCharacter.gameObject.SetActive(true);

        // 解放している服の番号を表示。切り替え
        this.m_CostumeIndex = (this.m_CostumeIndex + 1) % this.m_UnlockCostumes.Count;
        int costumeID = this.m_UnlockCostumes[this.m_CostumeIndex];
        this.TargetCharacter.SetCosutume(costumeID, true);
        // 服の画像が存在するならドラッグ可能になっているので、どちらがドラッグ可能でタッチ判定が有効なのかを調整
        this.SetCharacterImageDragable();

        // 衣装変更イベント
        if (this.OnChangeCostume != null)
        {
            // Passes the costume ID, not the index into the unlocked list.
            this.OnChangeCostume(this, costumeID);
        }
    }

    /// <summary>
    /// ドラッグできる画像を設定する
    /// </summary>
    private void SetCharacterImageDragable()
    {
        // Only the base image takes raycasts, so pointer events arrive through its DragableImage,
        // while the costume image ignores them.
        this.m_ImgBase.raycastTarget = true;
        this.m_ImgCostume.raycastTarget = false;
    }


    //==========================================================================
    /* ドラッグ関連 */

    public void OnBeginDrag( PointerEventData eventData )
    {
        if( !this.EnableDrag ) return;

        // Stores the object's start position and the pointer's start point, so OnDrag applies the
        // total offset from the start of the drag rather than adding up per-frame deltas.
        this.m_PrevPosition = this.rectTransform.anchoredPosition;
        this.m_PrevDragPosition = this.GetLocalPosition( eventData.position );
    }

    public void OnDrag( PointerEventData eventData )
    {
        if( !this.EnableDrag ) return;

        Vector2 pos = this.GetLocalPosition( eventData.position );
        // Example: the start position is (100, 50) and the pointer began at (10, 10) and is now at
        // (30, 5), so the new position is (120, 45).
        this.rectTransform.anchoredPosition = this.m_PrevPosition + (pos - this.m_PrevDragPosition);

        if(this.OnCharaDrag != null) {
            this.OnCharaDrag( this.rectTransform );
        }
    }

    /// <summary>
    /// ドラッグの際の位置を取得するために親のRectTransformを基準としたローカル座標に変換する
    /// </summary>
    /// <param name="screenPosition"></param>
    /// <returns></returns>
    private Vector2 GetLocalPosition( Vector2 screenPosition )
    {
        Vector2 localPosition = Vector2.zero;
        // Results are in the parent's local space, so the offset matches anchoredPosition even
        // when the parent is moved or scaled.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.parentTransform, screenPosition, Camera.main, out localPosition);
        return localPosition;
    }

    /* ドラッグ関連 */
    //==========================================================================

    public void OnPointerDown( PointerEventData eventData )
    {
        if( this.OnClick != null )
        {
            this.OnClick( this );
        }
    }
}
