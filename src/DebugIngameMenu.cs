/*
 * Debug menu prefab loaded from Resources and instantiated under a given parent. At Start its win
 * and lose buttons are wired by method name, and presses are forwarded to the optional onSelectWin
 * and onSelectLose delegates, which the owner assigns.
 */
using UnityEngine;
using ZalneLia.Extension.UIComponent;

/// <summary>
/// インゲンメニュー
/// </summary>
public class DebugIngameMenu : BaseView 
{
    private const string MyPath = "Prefabs/Debug/DebugMenus";

    [SerializeField] private ImageButton btnWin;
    [SerializeField] private ImageButton btnLose;

    public delegate void OnCompleteBtnAct();
    public OnCompleteBtnAct onSelectWin;
    public OnCompleteBtnAct onSelectLose;

    public static DebugIngameMenu CreateDebugMenu(Transform parent)
    {
        return Instantiate(Resources.Load<DebugIngameMenu>(MyPath), parent);
    }

    protected override void Start()
    {
        base.Start();
        this.InitEvent();
    }

    private void InitEvent()
    {
        // Binding is by method name, and nameof keeps that string in step if the handler is
        // renamed.
        btnWin.SetActionMethod(this, nameof(OnSelectWin));
        btnLose.SetActionMethod(this, nameof(OnSelectLose));

        btnWin.IsEnable = true;
    }

    private void OnSelectWin(ZLReactor sender)
    {
        if(this.onSelectWin != null) {
            this.onSelectWin();
        }
    }
    private void OnSelectLose(ZLReactor sender)
    {
        if(this.onSelectLose != null) {
            this.onSelectLose();
        }
    }
}
