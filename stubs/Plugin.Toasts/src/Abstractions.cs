// Stand-in for Toasts.Forms.Plugin.Abstractions, the older namespace of the same toasts library:
// ManageChildrenView.SiblingTemplate.xaml.cs imports it and uses none of its members, so it holds just a name.
namespace Toasts.Forms.Plugin.Abstractions
{
    public interface INotificationOptions
    {
    }
}
