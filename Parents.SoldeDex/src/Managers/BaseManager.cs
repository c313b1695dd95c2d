/*
 * Gives managers shared access to framework services, the platform sharing service and the file
 * system. It also provides a helper that reports an error through the signal dispatcher.
 */
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Storage;
using SelviLia.Framework.Mobile.Storage.Interfaces;
using SelviLia.Framework.Mobile.UI.Managers;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Communication.RestService.Signals;
using Parents.SoldeDex.Interfaces;
using System.Net;
using Xamarin.Forms;

namespace Parents.SoldeDex.Managers
{
    public class BaseManager
    {
        /// <summary>
        /// These expression-bodied properties look up their service again on every access instead
        /// of caching it.
        /// </summary>
        public ViewManager ViewManager => ServiceContainerManager.Default.Resolve<ViewManager>();

        public SignalDispatcher SignalDispatcher => ServiceContainerManager.Default.Resolve<SignalDispatcher>();

        public IFileSystem FileSystem => Storage.FileSystem;

        public ISharingManager SharingManager => DependencyService.Get<ISharingManager>();

        public NannyService NannyService => ServiceContainerManager.Default.Resolve<NannyService>();

        public void SendException(string title, string errorMessage)
        {
            // The error is sent with HttpStatusCode.OK as its status code.
            SignalDispatcher.SendSignal(new ErrorSignal(title, errorMessage, HttpStatusCode.OK));
        }
    }
}
