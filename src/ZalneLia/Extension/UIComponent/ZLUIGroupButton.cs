
/*
 * Base for buttons owned by a ZLUIGroupController: the controller calls OnSelect and OnDeselect,
 * and these forward to the abstract OnSelectGroup and OnDeselectGroup that a subclass implements
 * to show its own selected state.
 */
namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// グループ選択ボタンのベースクラス
    /// </summary>
    public abstract class ZLUIGroupButton : ZLUIButton, IZLGroup
    {
        /// <summary>
        /// ボタングループ
        /// </summary>
        public ZLUIGroupController groupController = null;

        /// <summary>
        /// 選択時の処理
        /// </summary>
        protected abstract void OnSelectGroup();

        /// <summary>
        /// 選択解除時の処理
        /// </summary>
        protected abstract void OnDeselectGroup();

        /// <summary>
        /// グループ配列のインデックス
        /// </summary>
        public int indexGroup
        {
            get
            {
                if(groupController!=null)
                {
                    // The index is the button's position in the controller's list; without a
                    // controller it is -1.
                    return groupController.listGroup.IndexOf(this);
                }
                return -1;
            }
        }

        /// <summary>
        /// グループコントローラーのセット
        /// </summary>
        /// <param name="controller"></param>
        public void SetGroupController(ZLGroupController controller)
        {
            // The as cast leaves groupController null both for null and for a controller that is
            // not a ZLUIGroupController.
            groupController = controller as ZLUIGroupController;
        }
        /// <summary>
        /// 項目が選ばれた際の処理
        /// </summary>
        public void OnSelect()
        {
            OnSelectGroup();
        }
             
        /// <summary>
        /// 項目が選択解除された際の処理
        /// </summary>
        public void OnDeselect()
        {
            OnDeselectGroup();
        }
    }
}
