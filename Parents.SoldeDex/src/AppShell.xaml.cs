/*
 * Sets up the app's Shell navigation: it hides the tab bar at startup and registers the named
 * routes for pages reached by pushing them rather than through shell items. After every navigation
 * it checks the current thread's culture and swaps a culture using the Umm al-Qura calendar for
 * the invariant culture, so dates are formatted and parsed with the Gregorian calendar afterwards.
 */
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.Views;
using Parents.SoldeDex.Views.ContactPersons;
using Parents.SoldeDex.Views.Finance;
using System.Threading;
using Xamarin.Forms;

namespace Parents.SoldeDex
{
    /// <summary>
    /// Routes:
    /// 
    /// HomeTitle -> HomeView
    /// DocumentsTab -> Documents -> DocumentsView
    /// FinanceTitle -> Finance -> FinanceInvoicesView -> FinanceInvoicesTabTitle
    /// 
    /// LoginView
    /// OrganizationView
    /// </summary>
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            // Builds the shell items declared in the XAML half of this partial class; it runs
            // before the tab bar and route setup that follow.
            InitializeComponent();

            // Hide tabbar when user is still logged out
            SetTabBarIsVisible(this, false);

            // Each route name equals its view's type name, so a navigation string such as
            // "ForgotView" must match exactly. A resolved page is pushed onto the current
            // navigation stack instead of being selected as a tab.
            Routing.RegisterRoute($"ForgotView", typeof(ForgotView));
            Routing.RegisterRoute($"AboutView", typeof(AboutView));
            Routing.RegisterRoute($"RegisterView", typeof(RegisterView));
            Routing.RegisterRoute($"OrganizationView", typeof(OrganizationView));
            Routing.RegisterRoute($"DisclaimerView", typeof(DisclaimerView));
            Routing.RegisterRoute($"SetPasswordView", typeof(SetPasswordView));
            Routing.RegisterRoute($"ChildProfileView", typeof(ChildProfileView));
            Routing.RegisterRoute($"ParentProfileView", typeof(ParentProfileView));
            Routing.RegisterRoute($"UpdateParentProfileView", typeof(UpdateParentProfileView));
            Routing.RegisterRoute($"ChangePasswordView", typeof(ChangePasswordView));
            Routing.RegisterRoute($"ContactPersonsView", typeof(ContactPersonsView));
            Routing.RegisterRoute($"ContactPersonDetailView", typeof(ContactPersonDetailView));
            Routing.RegisterRoute($"ContactPersonCreateView", typeof(ContactPersonCreateView));
            Routing.RegisterRoute($"AdministrationMessageDetailsView", typeof(AdministrationMessageDetailsView));
            Routing.RegisterRoute($"MessageDetailsView", typeof(MessageDetailsView));
            Routing.RegisterRoute($"CreateMessageView", typeof(CreateMessageView));
            Routing.RegisterRoute($"CommentsView", typeof(CommentsView));
            Routing.RegisterRoute($"PhotosListView", typeof(PhotosListView));
            Routing.RegisterRoute($"ReportView", typeof(ReportView));
            Routing.RegisterRoute($"AddChildView", typeof(AddChildView));
            Routing.RegisterRoute($"PhotoDetailsView", typeof(PhotoDetailsView));
            Routing.RegisterRoute($"NewPlacementView", typeof(NewPlacementView));
            Routing.RegisterRoute($"UpdateChildProfileView", typeof(UpdateChildProfileView));
            Routing.RegisterRoute($"FinanceInvoicesView", typeof(FinanceInvoicesView));
            Routing.RegisterRoute($"FinanceYearlyReportsView", typeof(FinanceYearlyReportsView));
            Routing.RegisterRoute($"DocumentsView", typeof(DocumentsView));
            Routing.RegisterRoute($"BookshelfView", typeof(BookshelfView));
            Routing.RegisterRoute($"ManageChildrenView", typeof(ManageChildrenView));
            Routing.RegisterRoute($"ManageEventsView", typeof(ManageEventsView));
            Routing.RegisterRoute($"EditPlacementView", typeof(EditPlacementView));
            Routing.RegisterRoute($"EditSiblingsPlacementView", typeof(EditSiblingsPlacementView));
        }

        /// <summary>
        /// Called after each completed Shell navigation, so the culture check below repeats on
        /// every page change and catches a culture that was set again later.
        /// </summary>
        protected override void OnNavigated(ShellNavigatedEventArgs args)
        {
            base.OnNavigated(args);

            // Compares the exact calendar type. For example, a culture whose calendar is
            // UmAlQuraCalendar, such as ar-SA, is replaced, while a culture using any other
            // calendar is kept.
            if (Thread.CurrentThread.CurrentCulture.Calendar.GetType() == typeof(System.Globalization.UmAlQuraCalendar))
            {
                // Only CurrentCulture on this thread changes. CurrentUICulture stays as it was, so
                // resource lookups still follow the user's language while dates and numbers use
                // invariant formatting.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            }
        }
    }
}
