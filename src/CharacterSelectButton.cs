/*
 * Shows a character choice that can be locked or unlocked from saved character data and, while
 * checked, plays a looping shine on its base image. SetLockState picks LockButton or UnlockButton.
 * These set the sprite, show or hide a child lock icon found by name, and set IsEnable.
 * OnChangeImage runs on every check change. When checked, it gives the image this button's own
 * copy of a reflect material and restarts ReflectAnimRoutine, which writes a distortion value into
 * that material every frame; when unchecked, it removes the material and stops the routine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
//+++++++
//キャラクター 選択ボタン
//+++++++

public class CharacterSelectButton: ImageIndexButton
{

    //
    private const string ShaderKeyDistortion    = "_Distortion";
    /// <summary>
    /// Length of one shine cycle in seconds; the timer in ReflectAnimRoutine drops back to zero
    /// once it passes this, and any time beyond it is not carried over.
    /// </summary>
    private const float loopTime                = 2.0f; // 一周の時間
    /// <summary>
    /// Divisor for the distortion value: the value falls from 1 to 0 over the first 0.5 seconds of
    /// each cycle and keeps falling below 0 for the rest of the cycle.
    /// </summary>
    private const float lightTime               = 0.5f; // 光っている時間

    //
    private Material reflectMaterial = null;
    /// <summary>
    /// Handle of the running ReflectAnimRoutine, kept so it can be stopped; null while no routine
    /// runs.
    /// </summary>
    private IEnumerator refrectRoutine = null;

    //++++++++++++++++++
    //インスペクタ設定
    [SerializeField] private Sprite lockCharaImage;

    //属性

    private Image imgLockIcon = null;
    /// <summary>
    /// Looks up the child named imgLock on first use and caches its Image; it returns null when no
    /// such child exists, so every caller checks before use.
    /// </summary>
    private Image LockIcon
    {
        get
        {
            if (imgLockIcon == null)
            {
                var lockObj = this.transform.Find("imgLock");
                if (lockObj == null)
                {
                    return null;
                }
                imgLockIcon = lockObj.GetComponent<Image>();
            }
            return imgLockIcon;
        }
    }

    //ロックボタンにする処理
    public void LockButton()
    {
        baseImage.sprite = lockCharaImage;
        if(LockIcon != null)
        {
            LockIcon.gameObject.SetActive(true);
        }
        IsEnable = false;
    }

    //アンロックする処理
    private void UnlockButton()
    {
        if( LockIcon != null)
        {
            LockIcon.gameObject.SetActive(false);
        }
        IsEnable = true;
    }

    //キャラ情報に合わせて、ポタンをセットする
    public void SetLockState(DBTChara? charaData)
    {
        if (charaData == null)
        {
            //取得されていないので、ロックがかかった状態にしておく
            LockButton();
            return;
        }

        // A saved record that exists but is not unlocked also leaves the button locked.
        if (charaData.Value.UnlockChara)
        {
            UnlockButton();
        }
        else
        {
            LockButton();
        }
    }

    protected override bool CanReaction()
    {
        // A checked button never passes this check, so the already selected character does not
        // react again.
        return base.CanReaction() && !IsChecked;
    }

    //描画処理での何かしらを切り替え、OnClick()関係なく実行
    protected override void OnChangeImage()
    {
        base.OnChangeImage();

        //描画専用部分はここ
        if (IsChecked)
        {
            //マテリアルは、画像変更のタイミングで解除されるのでここで再設定する
            //コルーチン内で画像変更を行うと、ここでのマテリアル設定が先な事もあり、タイミングがおかしくなる
            if (reflectMaterial == null)
            {
                // Each button loads and copies the material once and then reuses that copy, so the
                // distortion it animates stays on this button alone.
                reflectMaterial = Instantiate(Resources.Load<Material>("Materials/UI/UGUIReflect"));
            }
            baseImage.material = reflectMaterial;

            // Stopping and restarting makes the shine begin again from zero on every new check.
            if(refrectRoutine != null)
            {
                StopCoroutine(refrectRoutine);
                refrectRoutine = null;
            }

            refrectRoutine = ReflectAnimRoutine();
            StartCoroutine(refrectRoutine);
        }
        else
        {
            //falseの場合はマテリアル解除とコルーチンの掃除
            baseImage.material = null;
            if (refrectRoutine != null)
            {
                StopCoroutine(refrectRoutine);
                refrectRoutine = null;
            }
        }

    }

    //
    private IEnumerator ReflectAnimRoutine()
    {
        var countTime = 0.0f;

        while (true)
        {
            countTime += Time.deltaTime;
            if (countTime > loopTime)
            {
                //ループ
                countTime = 0.0f;
            }

            // Example: 0.25 s in gives 0.5 and writes 0.5; at 0.5 s it writes 0; at 2.0 s it
            // writes -3, and the next frame starts over.
            var distRate = countTime / lightTime;       // 経過時間からシェーダに与えるべき値を求める
            reflectMaterial.SetFloat(ShaderKeyDistortion, 1.0f - distRate);

            yield return null;
        }
    }
}
