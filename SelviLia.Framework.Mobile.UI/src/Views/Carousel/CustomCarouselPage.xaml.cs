/*
 * Hosts a carousel whose pages are built from a list of view models instead of being declared
 * directly. Two two-way bindable properties drive it: replacing the child view model list rebuilds
 * every page through the ViewManager resolved from the service container, and changing the
 * selected index moves the carousel to that page. The selection handler only acts on pages that
 * already exist, so the child list must be set before an index can take effect.
 */
using System.Collections.Generic;
using System.Linq;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Mobile.UI.ViewModels.Carousel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelviLia.Framework.Mobile.UI.Views.Carousel
{
    public partial class CustomCarouselPage : CarouselPage
    {
        #region Properties
        public static ViewManager CurrentViewManager { get { return ServiceContainerManager.Default.Resolve<ViewManager>(); } }

        #endregion
        #region BindableProperties

        /// <summary>
        /// The validation lambda accepts every value, so any list reaches ChildModelsChanged.
        /// </summary>
        public static readonly BindableProperty ChildViewModelsProperty = BindableProperty.Create<CustomCarouselPage, IList<ViewModelBase>>(page => ((CarouselViewModel)page.BindingContext).ChildViewModels, null, BindingMode.TwoWay, (bindable, value) => { return true; }, ChildModelsChanged);

        /// <summary>
        /// The default of -1 means no selection, and SelectedItemChanged ignores it.
        /// </summary>
        public static readonly BindableProperty SelectedItemIndexProperty = BindableProperty.Create<CustomCarouselPage, int>(page => ((CarouselViewModel)page.BindingContext).SelectedItemIndex, -1, BindingMode.TwoWay, (bindable, value) => { return true; }, SelectedItemChanged);
        private static void ChildModelsChanged(BindableObject bindable, IList<ViewModelBase> oldvalue, IList<ViewModelBase> newvalue)
        {
            CustomCarouselPage page = (CustomCarouselPage)bindable;

            // Old pages are removed before the null check, so setting the list to null leaves the
            // carousel empty.
            page.Children.Clear();

            if (newvalue == null)
                return;

            ViewManager manager = ServiceContainerManager.Default.Resolve<ViewManager>();

            foreach (ViewModelBase viewmodel in newvalue)
            {
                // The resolved view must be a ContentPage, because CarouselPage children are
                // ContentPages; any other page type makes this cast throw.
                ContentPage view = (ContentPage)manager.Resolve(viewmodel);
                view.BindingContext = viewmodel;
                page.Children.Add(view);
            }
        }

        private static void SelectedItemChanged(BindableObject bindable, int oldIndex, int newIndex)
        {
            // Negative or unchanged indices are ignored, and so is an empty carousel.
            if (newIndex < 0 || oldIndex == newIndex)
                return;

            CustomCarouselPage page = (CustomCarouselPage)bindable;
            if (page.Children == null || !page.Children.Any())
                return;

            // An index past the end is dropped rather than clamped: with 3 children, index 3 fails
            // the check 3 > 2 and the current page stays.
            if (newIndex > page.Children.Count - 1)
                return;

            ContentPage selectedPage = page.Children[newIndex];


            page.CurrentPage = selectedPage;
        }

        #endregion

        public CustomCarouselPage()
        {
            InitializeComponent();
        }
    }
}
