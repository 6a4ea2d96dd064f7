/*
 * Shows a chosen character's name on a label and stores the character; UpdateInfo only fetches
 * AppData on its first call.
 */
using UnityEngine;
using ZalneLia.Foundation;
using UnityEngine.UI;

public class DebugCharaState : MonoBehaviour
{
    public Text lblCharaname;
    public Text lblState;
    AppData appData;

    CharacterDef.Chara selectedChara;

    public void SetChara(CharacterDef.Chara chara)
    {
        lblCharaname.text = chara.ToString();
        selectedChara = chara;
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        if(appData == null)
        {
            appData = AppData.Instance;
        }
    }
}
