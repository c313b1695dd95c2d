using System.IO;
using System.Windows.Input;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// One photo of a child's gallery with its text; the page swipes to the next or previous one,
    /// and the shown photo can be saved on the device.
    /// </summary>
    public class PhotoDetailsViewModel : BaseViewModel
    {
        private GalleryItemViewModel _item;

        public PhotoDetailsViewModel() : base(string.Empty)
        {
        }

        public int ChildId { get; set; }

        public GalleryItemViewModel Item
        {
            get => _item;
            set
            {
                _item = value;
                OnPropertyChanged(nameof(Item));
            }
        }

        public ICommand SavePhotoCommand => new DelegateCommand(OnSavePhoto);

        public void OnInitialize()
        {
            IsBusy = false;
        }

        private void OnSavePhoto(object obj)
        {
            SignalDispatcher.SendSignal(new SaveFileSignal(Path.GetFileName(Item.Photo), Item.Photo));
        }
    }
}
