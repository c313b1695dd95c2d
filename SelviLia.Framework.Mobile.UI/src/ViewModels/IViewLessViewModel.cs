namespace SelviLia.Framework.Mobile.UI.ViewModels
{
    /// <summary>
    /// Marks a view model that has no page of its own, such as a menu entry that only runs an action.
    /// </summary>
    public interface IViewLessViewModel
    {
    }
}
