/*
 * Base for touch panels drawn with an Image. It gates pointer input on its enable flag, the
 * application window's focus and the base CanReaction, and plays select and decide sounds. It
 * switches the image between its original material and a private copy to show disabled or focused
 * states. The first read of baseImage caches the Image, keeps its material as backupMaterial and
 * makes refMaterial from it. Until that read, material is null and both shader methods do nothing,
 * which is why Awake reads baseImage early. Subclasses supply OnChangeEnable and can hook
 * OnTouchDown, OnTouchUp, OnExitPointer and UpdateReaction, which OnReaction calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using ZalneLia.Foundation.Audio;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// UIコンポーネントの基底タッチパネルクラス
    /// </summary>
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(RectTransform))]
    public abstract class ZLUITouchPanel : ZLUITouch
    {
        /// <summary>
        /// 背景画像
        /// </summary>
        protected Image refBaseImage = null;

        /// <summary>
        /// 背景のデフォルトの色
        /// </summary>
        protected Color defaultBaseImageColor = Color.white;

        /// <summary>
        /// バックアップされたマテリアル
        /// </summary>
        protected Material backupMaterial = null;

        /// <summary>
        /// 使用しているマテリアル
        /// </summary>
        protected Material refMaterial = null;

        /// <summary>
        /// 背景画像
        /// </summary>
        public Image baseImage
        {
            get
            {
                if (refBaseImage == null)
                {
                    // Caches on first access; RequireComponent adds the Image when this component
                    // is added.
                    refBaseImage= GetComponent<Image>();
                    if (refBaseImage != null)
                    {
                        backupMaterial = refBaseImage.material;
                        // Shader values are written only to this new material, so the image's
                        // original material keeps its own settings.
                        refMaterial = new Material(backupMaterial);
                        defaultBaseImageColor = refBaseImage.color;
                    }
                }
                return refBaseImage;
            }
        }

        /// <summary>
        /// 使用しているマテリアルの参照
        /// </summary>
        public Material material
        {
            get
            {
                return refMaterial;
            }
        }

        /// <summary>
        /// 決定時の効果音
        /// </summary>
        public AudioClip audioClipDecide = null;

        /// <summary>
        /// 選択時の効果音
        /// </summary>
        public AudioClip audioClipSelect = null;

        /// <summary>
        /// 操作用に有効化されている場合true
        /// </summary>
        [SerializeField]
        protected bool isEnable = true;

        /// <summary>
        /// 現在フォーカスを持っているかどうか
        /// </summary>
        protected bool hasFocus = false;

        /// <summary>
        /// フォーカスを持つかどうか
        /// </summary>
        public bool HasFocus
        {
            get
            {
                return this.hasFocus;
            }
            set
            {
                // Property writes go through SetFocus and SetUnfocus, so overrides of those also
                // see changes made through HasFocus.
                if(value==true)
                {
                    SetFocus();
                }
                else
                {
                    SetUnfocus();
                }
            }
        }

        /// <summary>
        /// RectTransformのキャッシュ
        /// </summary>
        private RectTransform refRectTransform = null;

        /// <summary>
        /// RectTransformの参照
        /// </summary>
        public RectTransform rectTransform
        {
            get
            {
                if (refRectTransform == null)
                {
                    refRectTransform = gameObject.transform as RectTransform;
                    if (refRectTransform == null)
                    {
                        refRectTransform = gameObject.GetComponent<RectTransform>();
                    }
                }
                return refRectTransform;
            }
        }

        /// <summary>
        /// 有効無効
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return this.isEnable;
            }
            set
            {
                // OnChangeEnable runs before the flag changes, so inside it isEnable still holds
                // the old value; assigning the current value does nothing.
                if(value!=this.isEnable)
                {
                    OnChangeEnable(value);
                    this.isEnable = value;
                }
            }
        }

        /// <summary>
        /// フォーカス状態の変更
        /// </summary>
        /// <param name="focusStatus"></param>
        private void OnApplicationFocus(bool focusStatus)
        {
            // While the application window is unfocused, CanReaction is false and pointer down,
            // up, enter and exit handling is skipped.
            isFocusAppWindow = focusStatus;
        }

        /// <summary>
        /// フォーカス状態
        /// </summary>
        protected bool isFocusAppWindow = true;

        /// <summary>
        /// 有効無効の切り替え時
        /// </summary>
        /// <param name="enable"></param>
        protected abstract void OnChangeEnable(bool enable);

        /// <summary>
        /// アクションを行えるかどうかの判定
        /// </summary>
        /// <returns></returns>
        protected override bool CanReaction()
        {
            // All three must hold: the panel is enabled, the base conditions pass, and the
            // application window has focus.
            return isEnable && base.CanReaction()&&isFocusAppWindow;
        }

        /// <summary>
        /// イベント通知を受ける関数
        /// 指を触れた時のイベント
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerDown(PointerEventData eventData)
        {
            //既に入力中の反応がある場合は反応しない
            if (IsReactNow) {
                return;
            }
            //無効になっている場合は反応しない
            if (!CanReaction()) {
                return;
            }
            // The subclass hook runs before the base pointer-down handler.
            OnTouchDown();
            base.OnPointerDown(eventData);
        }

        /// <summary>
        /// イベント通知を受ける関数
        /// タッチ終了時
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerUp(PointerEventData eventData)
        {
            //既に入力中の反応がある場合は反応しない
            if (IsReactNow) {
                return;
            }
            //無効になっている場合は反応しない
            if (!CanReaction()) {
                return;
            }
            //タッチされている状態でイベント通知を受けた場合
            if (isTouch == true)
            {
                // The decide sound plays only if isTouch is still set on release, and it is
                // checked before the base handler runs.
                if (audioClipDecide!=null)
                {
                    ZLSoundPlayer.PlaySound(audioClipDecide, 0, false);
                }
            }
            OnTouchUp();
            base.OnPointerUp(eventData);
        }
        
        /// <summary>
        /// タッチ時のイベント
        /// </summary>
        protected virtual void OnTouchDown()
        {
        }

        /// <summary>
        /// タッチ終了時のイベント
        /// </summary>
        protected virtual void OnTouchUp()
        {
        }

        /// <summary>
        /// ポイントが外れた時のイベント
        /// </summary>
        protected virtual void OnExitPointer()
        {
        }


        /// <summary>
        /// 指が自分の上に移動したイベント
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            //無効範囲ならばフォーカスしない
            if (isEnable)
            {
                //有効範囲ならフォーカスする
                if (CanReaction())
                {
                    // The highlight and select sound need reactions to be allowed; the base enter
                    // handler runs in every case.
                    ChangeShaderFocus(true);
                }
                //選択時の効果音
                if (CanReaction()&&audioClipSelect!=null)
                {
                    ZLSoundPlayer.PlaySound(audioClipSelect, 0, false);
                }
            }
            base.OnPointerEnter(eventData);
        }

        /// <summary>
        /// 指がパネルのエリア外に出たイベント
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerExit(PointerEventData eventData)
        {
            // Unlike enter, the base handler runs first here; while disabled or blocked, the
            // highlight stays and OnExitPointer is not called.
            base.OnPointerExit(eventData);
            if (isEnable)
            {
                if (CanReaction())
                {
                    ChangeShaderFocus(false);
                    OnExitPointer();
                }
            }
        }

        /// <summary>
        /// エディタ上で値が変更された際のコールバック
        /// </summary>
        protected virtual void OnValidate()
        {
            // Editor changes re-apply the current enable state through the subclass hook.
            OnChangeEnable(IsEnable);
        }

        /// <summary>
        /// アクションを反応中の処理の更新
        /// </summary>
        protected virtual void UpdateReaction()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Reading baseImage here creates the material copy before OnEnable uses it.
            refBaseImage = baseImage;
        }

        /// <summary>
        /// アクティブになったときのイベント
        /// </summary>
        protected virtual void OnEnable()
        {
            // Each activation starts unfocused, with the material matching isEnable.
            ChangeShaderFocus(false);
            ChangeShaderEnable(isEnable);
        }

        /// <summary>
        /// アクションに反応中の毎フレーム更新
        /// </summary>
        protected override void OnReaction()
        {
           base.OnReaction();
           // The subclass update runs after the base reaction update.
           UpdateReaction();
        }

        /// <summary>
        /// 無効有効の切り替え
        /// </summary>
        /// <param name="enable"></param>
        protected void ChangeShaderEnable(bool enable)
        {
            if (material == null)
            {
                return;
            }
            if(enable==true)
            {
                // Enabling restores the original material, which also drops any focus highlight.
                baseImage.material = backupMaterial;
                // _Enable is written only if the shader has that property; otherwise the disabled
                // state just shows the copy as it is.
                if (material.HasProperty("_Enable"))
                {
                    material.SetFloat("_Enable", 1f);
                }
            }
            else
            {
                if (material.HasProperty("_Enable"))
                {
                    material.SetFloat("_Enable", 0f);
                }
                baseImage.material = material;
            }
        }

        /// <summary>
        /// フォーカス状態を切り替え
        /// </summary>
        /// <param name="focus">フォーカス状態</param>
        protected void ChangeShaderFocus(bool focus)
        {
            if(material==null)
            {
                return;
            }
            if(focus==false)
            {
                // Unfocusing restores the original material whatever the enable state.
                baseImage.material = backupMaterial;    
            }
            else
            {
                // Focus and disable share the one copy, so whichever of _Focus and _Enable were
                // last written both apply when it is shown.
                if (material.HasProperty("_Focus"))
                {
                    material.SetFloat("_Focus", 1f);
                }
                baseImage.material = material;
            }
        }

        /// <summary>
        /// フォーカスを持たせる
        /// </summary>
        public virtual void SetFocus()
        {
            ChangeShaderFocus(true);
            hasFocus = true;
        }

        /// <summary>
        /// フォーカスを外す
        /// </summary>
        public virtual void SetUnfocus()
        {
            ChangeShaderFocus(false);
            hasFocus = false;
        }

    }
}
