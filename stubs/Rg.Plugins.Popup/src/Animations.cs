// Stand-in for Rg.Plugins.Popup (IPopupAnimation, MoveAnimation, MoveAnimationOptions): how a popup's content enters and leaves.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Interfaces.Animations
{
    public interface IPopupAnimation
    {
        void Preparing(View content, PopupPage page);

        void Disposing(View content, PopupPage page);

        Task Appearing(View content, PopupPage page);

        Task Disappearing(View content, PopupPage page);
    }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// Slides the content in from PositionIn and out to PositionOut. The screen here draws no
    /// frames, so each move lands on its end position at once.
    /// </summary>
    public class MoveAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        public void Preparing(View content, PopupPage page)
        {
            MoveTo(content, page, PositionIn);
        }

        public void Disposing(View content, PopupPage page)
        {
            MoveTo(content, page, MoveAnimationOptions.Center);
        }

        public Task Appearing(View content, PopupPage page)
        {
            MoveTo(content, page, MoveAnimationOptions.Center);
            return Task.CompletedTask;
        }

        public Task Disappearing(View content, PopupPage page)
        {
            MoveTo(content, page, PositionOut);
            return Task.CompletedTask;
        }

        private static void MoveTo(View content, PopupPage page, MoveAnimationOptions position)
        {
            if (content == null)
                return;

            content.TranslationY = position == MoveAnimationOptions.Bottom ? page.Height : 0;
        }
    }
}
