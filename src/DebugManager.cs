/*
 * Persistent singleton that opens a debug popup when F11 is pressed. The popup is cloned from a
 * serialized template, attached to the root of the current view hierarchy under the Canvas object,
 * and shown as a child view. Its close callback destroys it and clears the reference, and that
 * cleared reference is what lets the next F11 open a new one.
 */
using UnityEngine;
using ZalneLia.Extension.UIComponent;
using ZalneLia.Foundation;

/// <summary>
/// デバックマネージャー
/// </summary>
public class DebugManager : ZLSingletonBehaviour<DebugManager>
{
    /// <summary>
    /// デバックメニューに入るために必要なファイル名
    /// ファイルが存在しているときのみメニューに入れる
    /// </summary>
    public const string DebugActiveFileName = @"..\Debug.txt";

    /// <summary>
    /// デバックマネージャーのプレファブのパス
    /// </summary>
    public const string DebugManagerPrefPath = "Prefabs/Debug/Debugmanager";

    [SerializeField] private DebugPopup debugPopBase = null;

    // 表示中のデバックポップアップ
    private DebugPopup debugPopup = null;

    //　デバック表示する先
    ZLView targetView = null;

    /// <summary>
    /// 初期化してあるか
    /// </summary>
    public static bool IsExist()
    {
        return (instance != null);
    }

    protected override void Awake()
    {
        // Any later copy destroys itself, so only the first instance survives scene loads.
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.F11)) {
            //表示中は表示しない
            if(debugPopup != null) {
                return;
            }
            // Prefers the current child view of the first ZLView under Canvas; any missing link in
            // this chain yields null.
            targetView = GameObject.Find("Canvas")?.transform.GetComponentInChildren<ZLView>()?.ChildView;
            //ChildViewが存在しなければ、削除前の状態を使用する
            if (targetView == null)
            {
                targetView = GameObject.Find("Canvas")?.transform.GetComponentInChildren<ZLView>();
            }
            if (targetView == null) {
                return;
            }

            this.debugPopup = Instantiate(debugPopBase);
            debugPopup.transform.SetParentAndZero(targetView.transform.root);

            targetView.ShowChildView(debugPopup, OnCloseDebugPopup);
        }
    }

    private void OnCloseDebugPopup(ZLView childView, int action)
    {
        Destroy(debugPopup.gameObject);
        this.debugPopup = null;
    }
}
