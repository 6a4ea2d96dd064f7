/*
 * Writes log lines into a serialized UI Text. Instance searches the scene for a Logger when none
 * is cached or the cached one's object is gone.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ロガー
/// </summary>
public class Logger : MonoBehaviour
{
    private static Logger s_Instance;

    [SerializeField] private Text txtLog = null;	//　ログ出力を受けているやつ。インスペクタをさわるな

    public static Logger Instance
    {
        get
        {
            if (s_Instance == null || s_Instance.gameObject == null)
            {
                s_Instance = FindObjectOfType<Logger>();
            }

            return s_Instance;
        }
    }

    //　クリア
    public void Clear()
    {
        this.txtLog.text = "";
    }

    //　上書き
    public void OverPrint(string line)
    {
        this.txtLog.text = line;
    }

    //　出力
    public void Toast(string line)
    {
        // Appends with a trailing newline, so each Toast adds one line, while OverPrint replaces
        // all of the text.
        this.txtLog.text += line + "\n";
    }
}
