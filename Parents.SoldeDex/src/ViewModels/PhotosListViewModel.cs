/*
 * Shows a list of photos together with the index of the current one, and saves the photo at that
 * index by sending a SaveFileSignal on the signal dispatcher. The page binds Position to the shown
 * photo, and OnInitialize moves it back to zero.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Signals;

namespace Parents.SoldeDex.ViewModels
{
    /// <summary>
    /// A message's photos, one at a time; the shown one can be saved on the device.
    /// </summary>
    public class PhotosListViewModel : BaseViewModel
    {
        private List<Photo> _photos;
        private int _position;

        public PhotosListViewModel() : base(string.Empty)
        {
        }

        public List<Photo> Photos
        {
            get => _photos;
            set
            {
                _photos = value;
                OnPropertyChanged(nameof(Photos));
            }
        }

        public int Position
        {
            get => _position;
            set
            {
                // An equal value returns early, so rebinding to the same index raises no
                // PropertyChanged.
                if (_position == value)
                {
                    return;
                }

                _position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        public ICommand SavePhotoCommand => new DelegateCommand(OnSavePhoto);

        /// <summary>
        /// A new list starts at its first photo.
        /// </summary>
        public void OnInitialize()
        {
            Position = 0;
            IsBusy = false;
        }

        private void OnSavePhoto(object obj)
        {
            // Position must be a valid index into Photos when saving. The file name sent with the
            // path is the path's last segment; for example, a/b/c.jpg gives c.jpg.
            var photo = Photos[Position];
            SignalDispatcher.SendSignal(new SaveFileSignal(Path.GetFileName(photo.Path), photo.Path));
        }
    }
}
