namespace ZalneLia.Extension.UIComponent
{
    public interface IZLUITableViewCellClick
    {
        /// <summary>
        /// Tableのセルがクリックされたときに呼ばれる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cell"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        void OnClickTableCell(ZLUITableView sender, ZLUICell cell, int row, int col);
    }
}
