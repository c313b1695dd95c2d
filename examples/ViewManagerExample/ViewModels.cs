/*
 * View models of the view manager example: each passes a title to its base for the pages to show,
 * and TabsViewModel also holds the tabs that TabsPage turns into pages.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail;

namespace ViewManagerExample
{
    public class HomeViewModel : TitledViewModel
    {
        public HomeViewModel() : base("Home") { }
    }

    public class NoteViewModel : TitledViewModel
    {
        public NoteViewModel(string title) : base(title) { }
    }

    public class TabsViewModel : TitledViewModel
    {
        public TabsViewModel(params ViewModelBase[] tabs) : base("Tabs")
        {
            // The params array is copied into a new collection, so later changes to the caller's
            // array don't reach Tabs.
            Tabs = new ObservableCollection<ViewModelBase>(tabs);
        }

        public ObservableCollection<ViewModelBase> Tabs { get; }
    }

    public class MenuViewModel : MasterViewModel
    {
        public MenuViewModel(ICollection<DetailViewModel> details) : base(details, true) { }
    }
}
