/*
 * Lists device platforms in the Models namespace, valued 0 through 4.
 */
namespace SelviLia.Framework.Mobile.Push.Models
{
    public enum DevicePlatform
    {
        Android = 0,
        iOS = 1,
        WindowsPhone = 2,
        UWP = 3,
        Other = 4
    }
}
