/*
 * Holds one document's name, path and id for display, and offers Share and Save commands. The
 * commands do not touch the file themselves: each one sends a signal with the current Name and
 * Path through the SignalDispatcher from the service container.
 */
using System.Windows.Input;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Signals;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels.Entities
{
    public class DocumentViewModel : ViewModelBase
    {
        private string _name;
        private string _path;
        private int _id;

        /// <summary>
        /// Copies the three values out of the model once. Later changes to the model do not reach
        /// this view model.
        /// </summary>
        public DocumentViewModel(DocumentModel model)
        {
            Path = model.Path;
            Name = model.Name;
            Id = model.Id;
        }

        /// <summary>
        /// Being expression-bodied, each read builds a new DelegateCommand. The command runs
        /// against whatever Name and Path hold at the time it executes.
        /// </summary>
        public ICommand ShareCommand => new DelegateCommand(OnShare, true);
        public ICommand SaveCommand => new DelegateCommand(OnSave, true);
        public ISharingManager SharingManager => DependencyService.Get<ISharingManager>();

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Raising events for the commands makes bindings read them again after the
                    // name changes; Path's setter does the same.
                    OnPropertyChanged(nameof(ShareCommand));
                    OnPropertyChanged(nameof(SaveCommand));
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        public string Path
        {
            get => _path;
            set
            {
                if (_path != value)
                {
                    _path = value;
                    OnPropertyChanged(nameof(ShareCommand));
                    OnPropertyChanged(nameof(SaveCommand));
                    OnPropertyChanged(nameof(Path));
                }
            }
        }

        public int Id
        {
            get => _id;
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged(nameof(Id));
                }
            }
        }

        /// <summary>
        /// Resolves the dispatcher each time the command runs, and sends a share request carrying
        /// the document's current Name and Path.
        /// </summary>
        private void OnShare(object obj)
        {
            var signalDispatcher = SelviLia.Framework.Extensibility.ServiceContainerManager.Default
                .Resolve<SignalDispatcher>();
            signalDispatcher.SendSignal(new ShareFileSignal(Name, Path));
        }

        /// <summary>
        /// Works like OnShare, but sends a save request for the same name and path.
        /// </summary>
        private void OnSave(object obj)
        {
            var signalDispatcher = SelviLia.Framework.Extensibility.ServiceContainerManager.Default
                .Resolve<SignalDispatcher>();
            signalDispatcher.SendSignal(new SaveFileSignal(Name, Path));
        }
    }
}
