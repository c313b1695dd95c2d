/*
 * Holds a growing list of one child's photos. Each GetChildPhotosSignal requests the next batch of
 * 50 from a start id, appends it as view models to Items and records the server's total count.
 */
using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Signals;
using System.Linq;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Managers
{
    public class GalleryManager : BaseManager
    {
        public GalleryManager()
        {
            Items = new List<GalleryItemViewModel>();
        }

        public List<GalleryItemViewModel> Items { get; private set; }

        public int AllItemsCount { get; private set; }

        private const int _itemsStep = 50;

        [SignalListener]
        private void GetChildPhotosSignal(GetChildPhotosSignal signal)
        {
            var data = NannyService.GetChildPhotos(signal.ChildId, signal.StartId, _itemsStep);

            // A start id of 0 means a fresh load, so earlier pages are cleared. The clearing
            // happens before the null check, so an empty response still leaves Items empty.
            if (signal.StartId == 0)
                Items.Clear();

            if (data.Images == null)
                return;
            Items.AddRange(data.Images.Select(item => new GalleryItemViewModel(item)));
            AllItemsCount = data.Count;
        }
    }
}
