/*
 * Shows a BaseToolTipPopup anchored to a label laid out at x 100, width 50, and checks where an 80
 * by 40 tooltip is placed for three positions.
 */
using System.Threading.Tasks;
using Common.SoldeDex.Abstractions;
using Common.SoldeDex.Enums;
using Framework.Tests;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Common.Tests
{
    public class ToolTipPopupTests
    {
        [Theory]
        [InlineData(ToolTipPosition.Bottom, 70, 220)]
        [InlineData(ToolTipPosition.AboveCenter, 85, 160)]
        [InlineData(ToolTipPosition.Center, 85, 190)]
        public async Task ShownPopupPlacesItsToolTipAgainstTheTappedElement(ToolTipPosition position, double x, double y)
        {
            HeadlessForms.Init();
            var tapped = new Label();
            var page = new StackLayout { Children = { tapped } };
            page.Layout(new Rectangle(0, 100, 360, 400));
            tapped.Layout(new Rectangle(100, 100, 50, 20));
            var toolTip = new BoxView();
            toolTip.Layout(new Rectangle(0, 0, 80, 40));
            // For AboveCenter and Center the expected x of 85 centers the 80-wide tooltip on the
            // label's middle at 125.
            var popup = new BaseToolTipPopup(tapped, position) { ToolTipView = toolTip };

            await popup.ShowAsync(false);

            Assert.Same(popup, PopupNavigation.Instance.PopupStack[PopupNavigation.Instance.PopupStack.Count - 1]);
            Assert.Equal(new Rectangle(x, y, 80, 40), popup.LayoutBounds);
            // PopupNavigation is shared, so the popup is removed to keep it off the stack that
            // later tests inspect.
            await PopupNavigation.Instance.RemovePageAsync(popup);
        }
    }
}
