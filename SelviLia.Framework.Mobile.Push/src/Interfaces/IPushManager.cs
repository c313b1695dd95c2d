/*
 * Contract for a push service that takes settings through Configure and offers Register and
 * Unregister.
 */
using SelviLia.Framework.Mobile.Push.Models;

namespace SelviLia.Framework.Mobile.Push.Interfaces
{
    public interface IPushManager
    {
        void Configure(PushNotificationSettings settings);

        void Register();

        void Unregister();
    }
}
