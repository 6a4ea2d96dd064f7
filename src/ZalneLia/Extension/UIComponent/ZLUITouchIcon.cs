using UnityEngine;
using UnityEngine.UI;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// UI アイコンクラス
    /// </summary>
    [AddComponentMenu("ZalneLia/UIComponent/UITouchIcon")]
    public class ZLUITouchIcon : ZLUITouchPanel
    {

        /// <summary>
        /// 無効時の表示アイコン
        /// </summary>
        [Space(10)]
        public Image imageDisable = null;

        /// <summary>
        /// バックアップされたスプライト
        /// </summary>
        private Sprite spriteBackup = null;

        /// <summary>
        /// アイコン画像
        /// </summary>
        public Image iconImage = null;

        /// <summary>
        /// 点滅の色
        /// </summary>
        [Space(10)]
        public Color colorBlink = Color.gray;

        /// <summary>
        /// タッチ時の色
        /// </summary>
        public Color colorTouch = Color.gray;

        /// <summary>
        /// 無効時の色
        /// </summary>
        public Color colorDisable = new Color(0.7f,0.7f,0.7f);

        /// <summary>
        /// 無効有効の切り替え
        /// </summary>
        /// <param name="enable"></param>
        protected override void OnChangeEnable(bool enable)
        {
            ChangeShaderEnable(enable);
            // The normal sprite is restored only when a disabled sprite was swapped in earlier, so
            // enabling twice leaves the image as it is.
            if (enable==true)
            {
                if (spriteBackup != null && iconImage!=null)
                {
                    iconImage.color = Color.white;
                    iconImage.sprite = spriteBackup;
                    spriteBackup = null;
                }
            }
            else
            {
                if (imageDisable != null && iconImage != null && spriteBackup == null)
                {
                    // The normal sprite is saved before the swap so that enabling can put it back;
                    // disabling again keeps that saved sprite.
                    spriteBackup = iconImage.sprite;
                    iconImage.sprite = imageDisable.sprite;
                    iconImage.color = colorDisable;
                }
            }
        }

        /// <summary>
        /// タッチ判定フラグ
        /// </summary>
        private bool isTouchChange = false;
        /// <summary>
        /// 反応中の処理の更新
        /// </summary>
        protected override void UpdateReaction()
        {
            if(IsReactNow==true)
            {
                if (ReactionTime > 0)
                {
                    // The sine argument of about 6π gives three full blink cycles over the
                    // reaction time: the blink colour shows on the positive half of each cycle and
                    // white on the negative half.
                    float fsin = WaitReact / ReactionTime;
                    fsin = Mathf.Sin((18.849556f) * fsin);
                    if (fsin >= 0f)
                    {
                        iconImage.color = colorBlink;
                    }
                    else
                    {
                        iconImage.color = Color.white;
                    }
                }
            }
            else
            {
                if (isTouch == true)
                {
                    iconImage.color = colorTouch;
                    isTouchChange = true;
                }
                else
                {
                    // White is set only once on release, so colours set elsewhere are not
                    // overwritten every frame.
                    if (isTouchChange)
                    {
                        iconImage.color = Color.white;
                        isTouchChange = false;
                    }
                }
            }
        }

        /// <summary>
        /// 反応時の終了
        /// </summary>
        /// <param name="isCanceled"></param>
        protected override void EndReact(bool isCanceled)
        {
            iconImage.color = Color.white;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // An icon set in the inspector is kept. Otherwise the first child Image found becomes
            // the icon; since GetComponentInChildren also searches this object, the panel's own
            // required Image can be the one picked.
            if (iconImage == null)
            {
                iconImage = gameObject.GetComponentInChildren<Image>();
            }
            if (iconImage == null)
            {
                GameObject icon = new GameObject("Icon");
                iconImage = icon.AddComponent<Image>();
                iconImage.transform.parent = transform;
            }
        }
    }
}
