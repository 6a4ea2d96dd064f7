/*
 * Shows a Steam user's avatar on the Image on this GameObject. The image is fetched by a coroutine
 * that retries a set number of times and falls back to a default sprite. One flag blocks a second
 * load while one is running. A second flag records whether the current sprite's texture came from
 * Steam, so only those textures are destroyed when replaced or when the component is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using ZalneLia.Steamworks;

/// <summary>
/// Steamからアイコンを取得する
/// </summary>
public class SteamUserIcon : MonoBehaviour
{
    /// <summary>アイコンサイズ</summary>
    public enum IconSize
    {
        Small,
        Midium,
        Large,
    }

    /// <summary>使いまわす画像</summary>
    public Image ImageIcon
    {
        get
        {
            // The Image is looked up on first use and then kept.
            if (imgIcon == null)
                imgIcon = GetComponent<Image>();
            return imgIcon;
        }
    }

    public Sprite sprite
    {
        get
        {
            return ImageIcon.sprite;
        }
        set
        {
            ImageIcon.sprite = value;
        }
    }

    /// <summary>何回トライするか</summary>
    [SerializeField]
    int maxTryCount = 5;
    /// <summary>何秒待機するか</summary>
    [SerializeField]
    float waitTime = 1f;
    /// <summary>どうしても読み込み出来なかった時の画像</summary>
    [Space(10), Header("どうしても読み込み出来なかった時の画像")]
    [SerializeField]
    Sprite defaultSprite;

    /// <summary>使いまわす画像</summary>
    Image imgIcon;

    /// <summary>処理中は設定しない</summary>
    bool isRoutineActive = false;

    /// <summary>steamから画像取得したよー</summary>
    bool isUseSteamuserIcon = false;

    /// <summary>
    /// 画像挿入
    /// </summary>
    public void LoadIconImage(CSteamID steamID, IconSize size = IconSize.Large)
    {
        //不許可
        if (isRoutineActive || this.isActiveAndEnabled == false)
            return;
        //steamへの接続が無い場合も画像挿入しない
        if (SteamManager.Initialized == false)
            return;

        // Set before the coroutine starts and cleared on each of its exits, so calls made during a
        // load are ignored.
        isRoutineActive = true;
        StartCoroutine(LoadIconRoutine(steamID, size));
    }

    /// <summary>
    /// Only a texture built from Steam data is destroyed; a texture assigned in the editor is left
    /// alone.
    /// </summary>
    private void OnDestroy()
    {
        //steamから引っ張ってきた時じゃないと、エディター上のテクスチャを破壊しちゃう
        if (isUseSteamuserIcon && ImageIcon.sprite.texture != null)
            DestroyImmediate(ImageIcon.sprite.texture, true);
    }

    /// <summary>
    /// 画像を取得してくる
    /// </summary>
    /// <param name="iconSize">アイコンサイズ</param>
    IEnumerator LoadIconRoutine(CSteamID steamID, IconSize iconSize)
    {
        //オフラインだったら処理をしません
        if (SteamUserUtil.IsUserOffLine(steamID))
        {
            // An offline user keeps whatever sprite is already shown.
            isRoutineActive = false;
            yield break;
        }

        //試行回数
        int tryCount = 0;
        //サーチ結果
        Sprite sp = null;

        // The previous user's Steam texture is freed, and the old sprite is cleared so it is not
        // shown during retries.
        if (isUseSteamuserIcon && ImageIcon.sprite != null)
            Destroy(ImageIcon.sprite.texture);
        // Clearing the sprite first stops the old user's image from showing while retries run.
        isUseSteamuserIcon = false;
        ImageIcon.sprite = null;

        // Each failed attempt waits waitTime, including the last. With 5 tries and 1 second, a
        // user with no avatar falls back after about five seconds.
        while (tryCount < maxTryCount)
        {
            tryCount++;
            switch (iconSize)
            {
                // All three sizes request the large avatar.
                case IconSize.Small:
                    sp = SteamUserUtil.GetLargeIconSprite(steamID);
                    break;
                case IconSize.Midium:
                    sp = SteamUserUtil.GetLargeIconSprite(steamID);
                    break;
                case IconSize.Large:
                    sp = SteamUserUtil.GetLargeIconSprite(steamID);
                    break;
            }

            if (sp != null)
                break;

            //待ち
            yield return new WaitForSeconds(waitTime);
        }

        //取得処理が成功してるかチェック
        if (sp != null)
        {
            ImageIcon.sprite = sp;
            isUseSteamuserIcon = true;
        }
        else
        {
            // isUseSteamuserIcon stays false here, so the default sprite's texture is never
            // destroyed.
            ImageIcon.sprite = defaultSprite;
        }

        isRoutineActive = false;
    }

}
