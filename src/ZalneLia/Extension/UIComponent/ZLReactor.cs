using System.Reflection;
using UnityEngine;
using ZalneLia.Foundation;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// アクションに反応するコンポーネントの基底クラス
    /// 反応（点滅）の時間が過ぎた後、登録されたメソッドを呼び出す
    /// </summary>
    public class ZLReactor : ZLBehaviour
    {
        /// <summary>
        /// 排他的に反応中のリアクター
        /// </summary>
        private static ZLReactor exclusiveReactor = null;

        /// <summary>
        /// アクションを受け取るオブジェクト
        /// </summary>
        [SerializeField]
        protected MonoBehaviour actionTarget = null;

        /// <summary>
        /// アクションのメソッド名
        /// </summary>
        [SerializeField]
        protected string actionMethod = null;

        /// <summary>
        /// 反応時間
        /// </summary>
        [SerializeField]
        protected float reactionTime = 0.3f;

        /// <summary>
        /// 親の画面
        /// </summary>
        public ZLView parentView = null;

        private bool isReactNow = false;
        private float waitReact = 0f;

        /// <summary>
        /// 反応中は他のリアクターの反応を受け付けない
        /// </summary>
        public bool IsExclusiveAction { get; set; } = true;

        public float ReactionTime
        {
            get
            {
                return reactionTime;
            }
        }

        /// <summary>
        /// 反応開始からの経過時間（0～ReactionTime）
        /// </summary>
        public float WaitReact
        {
            get
            {
                return waitReact;
            }
        }

        public bool IsReactNow
        {
            get
            {
                return isReactNow;
            }
        }

        /// <summary>
        /// 初期化　親の画面を探す
        /// </summary>
        protected virtual void Awake()
        {
            if (parentView == null)
            {
                foreach (ZLView view in GetComponentsInParent<ZLView>(true))
                {
                    if (view != this)
                    {
                        parentView = view;
                        break;
                    }
                }
            }
        }

        protected virtual void Reset()
        {
        }

        private void Start()
        {
            OnPrepare();
        }

        /// <summary>
        /// 使用前の準備
        /// </summary>
        public virtual void OnPrepare()
        {
        }

        /// <summary>
        /// アクションの登録
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="methodName">メソッド名（引数なし、またはZLReactorを一つ取る）</param>
        public void SetActionMethod(MonoBehaviour target, string methodName)
        {
            actionTarget = target;
            actionMethod = methodName;
        }

        /// <summary>
        /// クリックと同じ反応を行い、アクションを呼び出す
        /// </summary>
        public void CallEventAction()
        {
            BeginReact();
        }

        /// <summary>
        /// 反応を開始する
        /// </summary>
        protected void BeginReact()
        {
            if (!CanReaction())
            {
                return;
            }
            isReactNow = true;
            waitReact = 0f;
            if (IsExclusiveAction)
            {
                exclusiveReactor = this;
            }
            StartReact();
            if (reactionTime <= 0f)
            {
                FinishReact();
            }
        }

        /// <summary>
        /// 反応できるかどうか
        /// </summary>
        protected virtual bool CanReaction()
        {
            if (isReactNow)
            {
                return false;
            }
            if (exclusiveReactor != null && exclusiveReactor != this && exclusiveReactor.isReactNow)
            {
                return false;
            }
            if (parentView != null && !parentView.IsEnable)
            {
                return false;
            }
            return isActiveAndEnabled;
        }

        /// <summary>
        /// 反応開始時
        /// </summary>
        protected virtual void StartReact()
        {
        }

        /// <summary>
        /// 毎フレームの更新
        /// </summary>
        protected virtual void OnReaction()
        {
        }

        /// <summary>
        /// 反応終了時
        /// </summary>
        /// <param name="isCanceled">中断された場合 true</param>
        protected virtual void EndReact(bool isCanceled)
        {
        }

        private void LateUpdate()
        {
            OnReaction();
            if (!isReactNow)
            {
                return;
            }
            // UIは実時間で動く
            waitReact = Mathf.Min(waitReact + Time.unscaledDeltaTime, reactionTime);
            if (waitReact >= reactionTime)
            {
                FinishReact();
            }
        }

        private void FinishReact()
        {
            ReleaseReact();
            EndReact(false);
            InvokeAction();
        }

        private void ReleaseReact()
        {
            isReactNow = false;
            if (exclusiveReactor == this)
            {
                exclusiveReactor = null;
            }
        }

        private void OnDisable()
        {
            if (isReactNow)
            {
                ReleaseReact();
                EndReact(true);
            }
        }

        /// <summary>
        /// 登録されたメソッドを呼び出す
        /// </summary>
        private void InvokeAction()
        {
            if (actionTarget == null || string.IsNullOrEmpty(actionMethod))
            {
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (System.Type type = actionTarget.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(actionMethod, flags | BindingFlags.DeclaredOnly, null, new[] { typeof(ZLReactor) }, null);
                if (method != null)
                {
                    method.Invoke(actionTarget, new object[] { this });
                    return;
                }
                method = type.GetMethod(actionMethod, flags | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(actionTarget, null);
                    return;
                }
            }
        }
    }
}
