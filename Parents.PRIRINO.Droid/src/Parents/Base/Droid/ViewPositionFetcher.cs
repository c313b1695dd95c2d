using Common.SoldeDex.Interfaces;
using Parents.Base.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(ViewPositionFetcher))]
namespace Parents.Base.Droid
{
    /// <summary>
    /// Finds where a view is on the screen, in device-independent units, so a tool tip can be
    /// placed next to it.
    /// </summary>
    public class ViewPositionFetcher : IViewPositionFetcher
    {
        public Point GetCoordinates(VisualElement view)
        {
            var position = new Point();

            // Each element's bounds are relative to its parent; a scrolled parent moves its
            // content up or left by the scrolled amount.
            for (Element element = view; element is VisualElement visual; element = element.Parent)
            {
                var scroll = element == view ? null : visual as ScrollView;
                position.X += visual.X + visual.TranslationX - (scroll?.ScrollX ?? 0);
                position.Y += visual.Y + visual.TranslationY - (scroll?.ScrollY ?? 0);
            }

            return position;
        }
    }
}
