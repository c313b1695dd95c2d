/*
 * Keeps a non-empty list of detail view models and the selected one, and announces each real
 * selection change through SelectedViewModelChanged. A normal selection disposes the previous
 * detail, initializes the new one, stores it, then raises the event. A detail that is
 * IViewLessViewModel is only initialized and closes the master pane, and the current selection is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail
{
    public class MasterViewModel : TitledViewModel
    {
        private const string MasterTitle = "Master Hardcode Title";
        private DetailViewModel _selectedDetailViewModel;

        public event EventHandler<DetailViewModel> SelectedViewModelChanged;

        public ObservableCollection<DetailViewModel> DetailViewModels { get; set; }

        public DetailViewModel SelectedDetailViewModel
        {
            get
            {
                return _selectedDetailViewModel;
            }
            set
            {
                // Reassigning the current detail does nothing, so it is not disposed and
                // reinitialized.
                if (_selectedDetailViewModel == value)
                {
                    return;
                }
                if (value is IViewLessViewModel)
                {
                    // The notification is raised with the field unchanged, so bindings read back
                    // the previous selection.
                    ViewManager.GetMasterDetailView.IsPresented = false;
                    value.OnInitialize();
                    OnPropertyChanged(nameof(SelectedDetailViewModel));
                    return;
                }
                // The old detail is disposed before the new one is initialized and stored. The
                // event fires only for non-null values, so clearing the selection does not reach
                // MasterDetailViewModel.
                _selectedDetailViewModel?.Dispose();
                if (value != null)
                {
                    value.OnInitialize();
                }
                _selectedDetailViewModel = value;
                OnPropertyChanged();
                if (value != null)
                {
                    OnSelectedViewModelChanged(value);
                }
            }
        }

        public MasterViewModel(ICollection<DetailViewModel> detailViewModels, bool needSelecte = false, int selectedIndex = 0) : base(MasterTitle)
        {
            if (!detailViewModels.Any())
            {
                throw new ArgumentException("At least one detail page should be specified.");
            }

            // Example: with three details, selectedIndex 3 throws and 2 is accepted; the check
            // runs even when needSelecte is false.
            if (selectedIndex >= detailViewModels.Count)
            {
                throw new ArgumentException("Selected index is out of detailViewModels collection range.");
            }

            DetailViewModels = new ObservableCollection<DetailViewModel>(detailViewModels);
            if (needSelecte)
            {
                SelectedDetailViewModel = DetailViewModels[selectedIndex];
            }
        }

        protected virtual void OnSelectedViewModelChanged(DetailViewModel viewModel)
        {
            SelectedViewModelChanged?.Invoke(this, viewModel);
        }

        public void Set(List<DetailViewModel> detailsCollection)
        {

        }
    }
}
