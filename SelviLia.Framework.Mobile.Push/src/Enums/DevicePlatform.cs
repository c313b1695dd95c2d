/*
 * Lists device platforms, each pinned to an explicit integer from 0 to 4.
 */
namespace SelviLia.Framework.Mobile.Push.Enums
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
