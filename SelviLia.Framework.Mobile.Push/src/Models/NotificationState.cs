/*
 * Two notification states, Running and Closed, valued 0 and 1.
 */
namespace SelviLia.Framework.Mobile.Push.Models
{
    public enum NotificationState
    {
        Running = 0,
        Closed = 1
    }
}
