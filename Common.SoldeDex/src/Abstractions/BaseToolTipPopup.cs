/*
 * Works out where a tooltip popup's view goes on screen, next to the element that was tapped. The
 * constructor stores the tapped element and the chosen side. LayoutBounds first takes the tooltip
 * size from SpecificSize or from the view's measured size. It then places that size against the
 * element's on-screen rectangle, which GetPosition takes from a platform service or by summing
 * offsets up the parent chain.
 */
using Common.SoldeDex.Enums;
using Common.SoldeDex.Interfaces;
using Xamarin.Forms;

namespace Common.SoldeDex.Abstractions
{
    /// <summary>
    /// A popup whose ToolTipView is placed next to the element that was tapped. Subclasses set
    /// ToolTipView (and optionally SpecificSize) once the view has its size and raise LayoutBounds,
    /// which the XAML binds to AbsoluteLayout.LayoutBounds.
    /// </summary>
    public class BaseToolTipPopup : BasePopup
    {
        /// <summary>
        /// The element the tooltip is placed against; while it is null, LayoutBounds falls back to
        /// an auto-sized rectangle at the origin.
        /// </summary>
        private readonly VisualElement _tappedElement;
        private readonly ToolTipPosition _toolTipPosition;

        public View ToolTipView { get; set; }

        /// <summary>
        /// Overrides the measured size of ToolTipView; a side set to AbsoluteLayout.AutoSize keeps
        /// the measured one.
        /// </summary>
        public Size SpecificSize { get; set; } = new Size(AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize);

        public Rectangle LayoutBounds
        {
            get
            {
                var size = GetToolTipSize();
                // A ToolTipView that has not been laid out reports a negative size, and with no
                // view at all GetToolTipSize yields -1, so until a real size exists the bounds
                // stay at AutoSize.
                if (_tappedElement == null || size.Width <= 0 || size.Height <= 0)
                    return new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize);

                var position = GetPosition(_tappedElement);
                // Example: an element at (100, 200) that is 40 by 20 has centre (120, 210), top
                // 200 and bottom 220.
                var element = new Rectangle(position, new Size(_tappedElement.Width, _tappedElement.Height));
                double x, y;
                switch (_toolTipPosition)
                {
                    case ToolTipPosition.Left:
                        x = element.Left - size.Width;
                        y = element.Center.Y - size.Height / 2;
                        break;
                    // Puts the tooltip's right edge on the element's horizontal centre, vertically
                    // centred on it. With a 60-wide tooltip and centre x 120, x is 60.
                    case ToolTipPosition.TAIL_THROUGHT_MIDDLE:
                        x = element.Center.X - size.Width;
                        y = element.Center.Y - size.Height / 2;
                        break;
                    case ToolTipPosition.AboveCenter:
                        x = element.Center.X - size.Width / 2;
                        y = element.Top - size.Height;
                        break;
                    case ToolTipPosition.Top:
                        x = element.Left;
                        y = element.Top - size.Height;
                        break;
                    // Right-aligns the tooltip with the element and starts it at the element's
                    // bottom edge.
                    case ToolTipPosition.Bottom:
                        x = element.Right - size.Width;
                        y = element.Bottom;
                        break;
                    default:
                        x = element.Center.X - size.Width / 2;
                        y = element.Center.Y - size.Height / 2;
                        break;
                }

                return new Rectangle(x, y, size.Width, size.Height);
            }
        }

        public BaseToolTipPopup(VisualElement tappedElement, ToolTipPosition toolTipPosition)
        {
            _tappedElement = tappedElement;
            _toolTipPosition = toolTipPosition;
        }

        private Size GetToolTipSize()
        {
            // AbsoluteLayout.AutoSize is -1, so an AutoSize side fails the >= 0 test and the
            // measured view size is used instead.
            var width = SpecificSize.Width >= 0 ? SpecificSize.Width : ToolTipView?.Width ?? -1;
            var height = SpecificSize.Height >= 0 ? SpecificSize.Height : ToolTipView?.Height ?? -1;
            return new Size(width, height);
        }

        /// <summary>
        /// The platform gives the on-screen position; without one, the element's offsets are summed
        /// up its parents.
        /// </summary>
        private static Point GetPosition(VisualElement element)
        {
            // Returns null when no platform has registered an implementation.
            var fetcher = DependencyService.Get<IViewPositionFetcher>();
            if (fetcher != null)
                return fetcher.GetCoordinates(element);

            double x = 0, y = 0;
            // Stops at the first parent that is not a VisualElement. Example: a child at X 10 in a
            // layout at X 30 with TranslationX 5 gives x = 45.
            for (Element current = element; current is VisualElement visual; current = current.Parent)
            {
                x += visual.X + visual.TranslationX;
                y += visual.Y + visual.TranslationY;
            }

            return new Point(x, y);
        }
    }
}
