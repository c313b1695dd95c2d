using SelviLia.Framework.Mobile.Push.DroidGcm.Dependencies;
using Xamarin.Forms;

namespace SelviLia.Framework.Mobile.Push.DroidGcm
{
    /// <summary>
    /// Entry point the client app calls once at startup.
    /// </summary>
    public class Push
    {
        /// <summary>
        /// Initialize the Push library. It calls also the <see cref="Xamarin.Forms.DependencyService.Register{T}()"/>
        /// method, so you don't have to do it in the client projects.
        /// </summary>
        public static void Init()
        {
            // Makes PushManager resolvable through DependencyService as IPushManager.
            DependencyService.Register<PushManager>();
        }
    }
}
