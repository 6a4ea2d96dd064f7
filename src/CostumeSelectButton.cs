/*
 * Picks the locked or unlocked icon for one character costume and records that choice in
 * IsUnlocked.
 */
using UnityEngine;

public class CostumeSelectButton : ImageIndexButton {
    public bool IsUnlocked {
        private set;
        get;
    }

    private Vector3 m_StartPos = Vector3.zero;

    public void SetContent(CharacterDef.Chara chara, int costume, DBMExchange master, DBTExchange? data) {
        // Costume 0 counts as unlocked without checking master or stored data.
        if(costume == 0) {
            IsUnlocked = true;
            SetBaseImage(chara, costume, true);
            return;
        }
        // If there is no stored exchange record, the costume is shown locked.
        if (data == null) {
            IsUnlocked = false;
            SetBaseImage(chara, costume, false);
            return;
        }

        // A costume is unlocked only when the master row marks it as a costume and the stored
        // record's state is Get.
        IsUnlocked = master.IsCostume && data.Value.goodsState == DBTExchange.GoodsState.Get;
        SetBaseImage(chara, costume, IsUnlocked);
    }

    /// <summary>
    /// Forces the unlocked icon, for example right after an exchange.
    /// </summary>
    public void SetUnlock(CharacterDef.Chara chara, int costume) {
        IsUnlocked = true;
        SetBaseImage(chara, costume, true);
    }

    private void SetBaseImage(CharacterDef.Chara chara, int costume, bool isOn) {
        var path = Res.GetCostumeIconPath(chara, costume, isOn);

        baseImage.sprite = Resources.Load<Sprite>(path);
    }

    protected override void OnValidate() {
        base.OnValidate();
        m_StartPos = rectTransform.localPosition;
    }

    protected override void OnChangeImage() { }

    protected override void OnChangeEnable(bool enable) {}
}
