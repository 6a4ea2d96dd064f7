/*
 * Swaps the base sprite between two inspector sprites whenever the check state changes, after the
 * base class has made its own image update; a state whose sprite is unset keeps whatever sprite
 * the base left.
 */
using UnityEngine;


/// <summary>
/// イージーモードのボタンのチェックを押された時、画像を切り替える
/// </summary>
public class EasyModeCheckButton: ImageCheckBox
{
    [SerializeField] private Sprite SpriteCheckedImageBase = null;
    [SerializeField] private Sprite SpriteUnCheckedImageBase = null;

    protected override void OnChangeImage()
    {
        base.OnChangeImage();

        if (IsChecked)
        {
            if (SpriteCheckedImageBase != null)
            {
                this.baseImage.sprite = SpriteCheckedImageBase;
            }
        }
        else
        {
            if (SpriteUnCheckedImageBase != null)
            {
                this.baseImage.sprite = SpriteUnCheckedImageBase;
            }
        }
    }
}
