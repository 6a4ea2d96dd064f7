namespace ZalneLia.Extension.UIComponent
{
    /// <summary>
    /// テーブル表示用のコンポーネント（IZLUITableView* のイベントの引数）
    /// </summary>
    public class ZLUITableView : ZLUIScrollView
    {
    }
}
