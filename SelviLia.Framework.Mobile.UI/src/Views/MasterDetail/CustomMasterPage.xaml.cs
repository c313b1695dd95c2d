/*
 * Builds a master-detail page from two view-model bindable properties. Each time a property
 * changes, the ViewManager from the service container resolves a page for the new view model, the
 * view model becomes that page's BindingContext, and the page is placed in the Master or Detail
 * slot.
 */
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;
using SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelviLia.Framework.Mobile.UI.Views.MasterDetail
{
#pragma warning disable 0618
    public partial class CustomMasterPage : MasterDetailPage
#pragma warning restore 0618
    {
        public CustomMasterPage()
        {
            InitializeComponent();
        }


        #region Properties
        /// <summary>
        /// Resolved from the container again on every access, not cached.
        /// </summary>
        public static ViewManager CurrentViewManager { get { return ServiceContainerManager.Default.Resolve<ViewManager>(); } }
        #endregion


        #region Bindable Properties
#pragma warning disable 0618
        /// <summary>
        /// Bound one-way, so the page only follows the source; each change runs MasterChanged.
        /// </summary>
        public static readonly BindableProperty MasterProperty = BindableProperty.Create("Master", typeof(MasterViewModel), typeof(CustomMasterPage), defaultBindingMode: BindingMode.OneWay, propertyChanged: MasterChanged);
#pragma warning restore 0618
        private static void MasterChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            CustomMasterPage page = bindable as CustomMasterPage;

            // The page type comes from the ViewManager's mapping for the view model, not from
            // anything declared on this page.
            Page view = CurrentViewManager.Resolve(newvalue as MasterViewModel);

            view.BindingContext = newvalue;
#pragma warning disable 0618
            page.Master = view;
#pragma warning restore 0618
        }

#pragma warning disable 0618
        public static readonly BindableProperty DetailProperty = BindableProperty.Create("Detail", typeof(DetailViewModel), typeof(CustomMasterPage), defaultBindingMode: BindingMode.OneWay, propertyChanged: DetailChanged);
#pragma warning restore 0618

        private static void DetailChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // A null detail is ignored, so the previous detail page stays on screen.
            if (newvalue == null)
                return;

            CustomMasterPage page = bindable as CustomMasterPage;

            Page view = CurrentViewManager.Resolve(newvalue as DetailViewModel);

            view.BindingContext = newvalue;
            // The host's title is copied from the new detail page, so the header shows the current
            // detail.
            page.Title = view.Title;
            page.Detail = view;
        }
        #endregion
    }
}
