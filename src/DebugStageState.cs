/*
 * Row that labels one stage for a selected character. SetStageStateInfo records the character and
 * stage index, then calls UpdateInfo, which only fetches and caches the AppData singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalneLia.Foundation;

/// <summary>
/// ステージ状態表示
/// </summary>
public class DebugStageState : MonoBehaviour
{
    public Text lblStageName = null;	//　ステージの名前
    public Text lblState = null;		//　すてーじの状態を文字で表している

    private RectTransform refRectTransform;
    public RectTransform rectTransform
    {
        get
        {
            // Fetched on first use and cached.
            if ( refRectTransform == null )
            {
                refRectTransform = GetComponent<RectTransform>();
            }
            return refRectTransform;
        }
    }

    private CharacterDef.Chara selectedChara = CharacterDef.Chara.Kanon;
    public int stageIndex;
    private AppData appData = null;

    //　ステージ状態設定
    public void SetStageStateInfo(CharacterDef.Chara chara, int index)
    {
        // The stored index is zero-based and the label one-based, so index 0 is shown as stage 1.
        this.lblStageName.text = "ステージ" + (index + 1);
        this.selectedChara = chara;
        this.stageIndex = index;

        UpdateInfo();
    }

    //　情報更新
    public void UpdateInfo()
    {
        if ( appData == null )
        {
            appData = ZLSingletonBehaviour<AppData>.Instance;
        }
    }
}
