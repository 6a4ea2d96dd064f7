using System.Collections.Generic;
using UnityEngine;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// リアクターのグループ管理の基底クラス
    /// </summary>
    public abstract class ZLGroupController : MonoBehaviour
    {
        /// <summary>
        /// グループの項目
        /// </summary>
        public List<ZLReactor> listGroup = new List<ZLReactor>();

        /// <summary>
        /// 項目の追加
        /// </summary>
        protected void AddGroup(ZLReactor item)
        {
            if (!IsMatchItem(item) || listGroup.Contains(item))
            {
                return;
            }
            listGroup.Add(item);
            IZLGroup group = item as IZLGroup;
            if (group != null)
            {
                group.SetGroupController(this);
            }
        }

        /// <summary>
        /// エディタで値を変更する際のコールバック
        /// </summary>
        protected virtual void OnValidate()
        {
            listGroup.RemoveAll(item => item == null || !IsMatchItem(item));
        }

        protected abstract bool IsMatchItem(ZLReactor reactor);

        public abstract void OnChangeFocus(ZLReactor reactor);
    }
}
