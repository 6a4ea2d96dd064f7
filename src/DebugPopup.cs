/*
 * Debug popup whose click handlers change save data through the model singletons and write it with
 * DBModel.Save, and clear Steam achievements when Steam is initialized.
 */
using UnityEngine;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Steamworks;

/// <summary>
/// デバックのポップアップ
/// </summary>
public class DebugPopup : BasePopup
{

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
    }

    protected override void OnShowPrepare()
    {
        base.OnShowPrepare();
    }

    public void OnClickAllUnlock(ZLReactor sender)
    {
        SingletonBase<StageModel>.Instance.DebugSetAllRelease();
        SingletonBase<DBModel>.Instance.Save();
    }

    public void OnClickResetRecord(ZLReactor sender)
    {
    }

    public void OnClickAddExchangePoint(ZLReactor sender)
    {
        SingletonBase<PlayerModel>.Instance.AddPoint(5000);
        SingletonBase<DBModel>.Instance.Save();
    }

    public void OnClickAllDelete(ZLReactor sender)
    {
        SingletonBase<StageModel>.Instance.DebugAllDelete();
        SingletonBase<DBModel>.Instance.Save();

        // When Steam is not initialized, the Steam call is skipped, but the local deletion and
        // save above have already happened.
        if (!SteamManager.Initialized) return;
        SteamAchievement.Instance.ResetAllAchievement();
    }

    public void OnClickLockAchievement(ZLReactor sender)
    {
        if (!SteamManager.Initialized) return;
        SteamAchievement.Instance.ResetAllAchievement();
    }

    public void OnClickBack(ZLReactor sender)
    {
        // Closes with action -1, the value DebugManager's close callback receives; that callback
        // ignores it and only destroys the popup.
        ClosePopup(-1);
    }

}
