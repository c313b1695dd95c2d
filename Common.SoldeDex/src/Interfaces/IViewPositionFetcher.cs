using Xamarin.Forms;

namespace Common.SoldeDex.Interfaces
{
    /// <summary>
    /// Platform service giving the position of a view on the screen.
    /// </summary>
    public interface IViewPositionFetcher
    {
        Point GetCoordinates(VisualElement view);
    }
}
