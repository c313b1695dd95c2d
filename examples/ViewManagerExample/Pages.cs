using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Mobile.UI.Views.Tabbed;
using Xamarin.Forms;

namespace ViewManagerExample
{
    /// <summary>
    /// A page that shows its view model's title.
    /// </summary>
    public class TitledPage : ContentPage
    {
        public TitledPage()
        {
            this.SetBinding(TitleProperty, "Title");
            var label = new Label();
            label.SetBinding(Label.TextProperty, "Title");
            Content = label;
        }
    }

    /// <summary>
    /// The side menu: one entry per detail view model, the selection bound to the menu's.
    /// </summary>
    public class MenuPage : TitledPage
    {
        public MenuPage()
        {
            var list = new ListView();
            list.SetBinding(ListView.ItemsSourceProperty, "DetailViewModels");
            list.SetBinding(ListView.SelectedItemProperty, "SelectedDetailViewModel", BindingMode.TwoWay);
            Content = list;
        }
    }

    /// <summary>
    /// The tabbed page of SelviLia.Framework.Mobile.UI with one tab per view model, each the page registered for it.
    /// </summary>
    public class TabsPage : CustomTabbedPage
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Children.Clear();
            var manager = ServiceContainerManager.Default.Resolve<ViewManager>();
            foreach (var tab in ((TabsViewModel)BindingContext).Tabs)
            {
                var page = manager.Resolve(tab);
                page.BindingContext = tab;
                Children.Add(page);
            }
        }
    }
}
