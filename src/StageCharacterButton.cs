/*
 * While checked, this character button ignores further reactions and plays a looping shine. It
 * does this by giving its base image a private copy of a reflect material and animating that
 * material's distortion every frame. Unchecking removes the material and stops the animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラ選択画面のキャラクターボタンのラッパー
/// ボタンがアクティブ化されたら反射アニメーションを流す
/// </summary>
public class StageCharacterButton : ImageIndexButton
{
    //
    private const string ShaderKeyDistortion = "_Distortion";
    /// <summary>
    /// One cycle lasts 2 seconds; the timer resets to zero after passing it.
    /// </summary>
    private const float loopTime = 2.0f; // 一周の時間
    /// <summary>
    /// The written distortion goes from 1 to 0 over the first 0.5 seconds, then below 0 until the
    /// cycle ends.
    /// </summary>
    private const float lightTime = 0.5f; // 光っている時間

    //
    private Material reflectMaterial = null;
    private IEnumerator refrectRoutine = null;

    protected override bool CanReaction()
    {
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
                // The material is copied once per button, so animating it changes no other button.
                reflectMaterial = Instantiate(Resources.Load<Material>("Materials/UI/UGUIReflect"));
            }
            baseImage.material = reflectMaterial;

            if (refrectRoutine != null)
            {
                StopCoroutine(refrectRoutine);
                refrectRoutine = null;
            }

            // A fresh iterator each time makes the shine restart from zero on every check.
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

            // Example: at 0.25 s this writes 0.5, at 0.5 s it writes 0, at 2.0 s it writes -3.
            var distRate = countTime / lightTime;       // 経過時間からシェーダに与えるべき値を求める
            reflectMaterial.SetFloat(ShaderKeyDistortion, 1.0f - distRate);

            yield return null;
        }
    }
}
