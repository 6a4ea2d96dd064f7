/*
 * Lets a group member receive its ZLGroupController and be told when it is selected or deselected.
 */
namespace ZalneLia.Extension.UIComponent
{
    public interface IZLGroup
    {
        void SetGroupController(ZLGroupController controller);

        void OnSelect();
        void OnDeselect();
    }
}
