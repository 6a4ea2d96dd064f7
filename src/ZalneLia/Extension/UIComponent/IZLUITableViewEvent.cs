using UnityEngine;

namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// TableViewの選択時に使用する。
    /// </summary>
    public interface IZLUITableViewEvent
    {
        /// <summary>
        /// TableViewで選ばれた行が変わった時に呼ばれるメソッド
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="tableRow">変更された行のクラス</param>
        /// <param name="row">選ばれた行</param>
        void OnSelectTableRow(ZLUITableView sender, ZLUIRow tableRow, int row);

        /// <summary>
        /// TableViewで選ばれたセルが変わった時に呼ばれる関数
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="cell">選択されたセルのクラス</param>
        /// <param name="row">選ばれた行</param>
        /// <param name="col">選ばれた列</param>
        void OnSelectTableCell(ZLUITableView sender, ZLUICell cell, int row, int col);

        /// <summary>
        /// TableViewでのセルが変わった時に呼ばれる関数。
        /// Prevの行とNextの行で変わっている場合に呼ばれます。
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="cell">変更されたセルのクラス</param>
        /// <param name="row">変更された行</param>
        /// <param name="col">変更された列</param>
        void OnChangeTableCell(ZLUITableView sender, ZLUICell cell, int row, int col);
    }
}
