/*
 * Holds a titled list of child view models and tracks the selected one both by reference and by
 * index. The two selections are stored in separate fields, and nothing here keeps them in step.
 * SelectedItemViewModelWithoutRefresh writes the same field as SelectedItemViewModel but raises no
 * change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail;

namespace SelviLia.Framework.Mobile.UI.ViewModels.Carousel
{
    /// <summary>
    /// View model, который имеет доступ к списку собственных дочерних вьюмоделей 
    /// </summary>
    public class CarouselViewModel:TitledViewModel
    {
        private ViewModelBase _selectedItemViewModel;
        private int _selectedItemIndex;

        public ObservableCollection<ViewModelBase> ChildViewModels { get; set; }

        public ViewModelBase SelectedItemViewModel
        {
            get
            {
                return _selectedItemViewModel;
            }
            set
            {
                _selectedItemViewModel = value;
                OnPropertyChanged(nameof(SelectedItemViewModel));
            }
        }

        public int SelectedItemIndex
        {
            get { return _selectedItemIndex; }
            set
            {
                _selectedItemIndex = value;
                OnPropertyChanged(nameof(SelectedItemIndex));
            }
        }

        /// <summary>
        /// Shares _selectedItemViewModel with SelectedItemViewModel, so a value set here is
        /// returned by that getter but bound views are not told.
        /// </summary>
        public ViewModelBase SelectedItemViewModelWithoutRefresh
        {
            get { return _selectedItemViewModel; }
            set
            {
                _selectedItemViewModel = value;
            }
        }

        public CarouselViewModel(string title, IEnumerable<ViewModelBase> childViewModels, int selectedIndex) : base(title)
        {
            // Copies the given sequence into a new observable collection. The index is stored as
            // given, with no range check, and SelectedItemViewModel stays null.
            ChildViewModels = new ObservableCollection<ViewModelBase>(childViewModels);
            SelectedItemIndex = selectedIndex;
        }
    }
}
