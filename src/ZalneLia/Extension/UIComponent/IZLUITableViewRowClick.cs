namespace ZalneLia.Extension.UIComponent
{
    public interface IZLUITableViewRowClick
    {
        /// <summary>
        /// Tableの行がクリックされたときに呼ばれる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="tableRow"></param>
        /// <param name="row"></param>
        void OnClickTableRow(ZLUITableView sender, ZLUIRow tableRow, int row);
    }
}
