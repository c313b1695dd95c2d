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
        /// <summary>
        /// The tab bar starts hidden, so a logged-out user sees only the login tab. Something
        /// outside this constructor has to make it visible again after login.
        /// </summary>
        public AppShell()
        {
            InitializeComponent();

            // Hide tabbar when user is still logged out
            SetTabBarIsVisible(this, false);

            // Each of these routes is pushed on top of a tab and is not one of the TabBar's
            // ShellContent items. The route string must match the name used in GoToAsync, and
            // registering a name that is already taken throws.
#if !LEFT_OUT_ForgotView
            Routing.RegisterRoute($"ForgotView", typeof(ForgotView));
#endif
#if !LEFT_OUT_AboutView
            Routing.RegisterRoute($"AboutView", typeof(AboutView));
#endif
#if !LEFT_OUT_RegisterView
            Routing.RegisterRoute($"RegisterView", typeof(RegisterView));
#endif
            Routing.RegisterRoute($"OrganizationView", typeof(OrganizationView));
            Routing.RegisterRoute($"DisclaimerView", typeof(DisclaimerView));
#if !LEFT_OUT_SetPasswordView
            Routing.RegisterRoute($"SetPasswordView", typeof(SetPasswordView));
#endif
#if !LEFT_OUT_ChildProfileView
            Routing.RegisterRoute($"ChildProfileView", typeof(ChildProfileView));
#endif
            Routing.RegisterRoute($"ParentProfileView", typeof(ParentProfileView));
            Routing.RegisterRoute($"UpdateParentProfileView", typeof(UpdateParentProfileView));
            Routing.RegisterRoute($"ChangePasswordView", typeof(ChangePasswordView));
            Routing.RegisterRoute($"ContactPersonsView", typeof(ContactPersonsView));
            Routing.RegisterRoute($"ContactPersonDetailView", typeof(ContactPersonDetailView));
            Routing.RegisterRoute($"ContactPersonCreateView", typeof(ContactPersonCreateView));
#if !LEFT_OUT_AdministrationMessageDetailsView
            Routing.RegisterRoute($"AdministrationMessageDetailsView", typeof(AdministrationMessageDetailsView));
#endif
#if !LEFT_OUT_MessageDetailsView
            Routing.RegisterRoute($"MessageDetailsView", typeof(MessageDetailsView));
#endif
#if !LEFT_OUT_CreateMessageView
            Routing.RegisterRoute($"CreateMessageView", typeof(CreateMessageView));
#endif
#if !LEFT_OUT_CommentsView
            Routing.RegisterRoute($"CommentsView", typeof(CommentsView));
#endif
#if !LEFT_OUT_PhotosListView
            Routing.RegisterRoute($"PhotosListView", typeof(PhotosListView));
#endif
#if !LEFT_OUT_ReportView
            Routing.RegisterRoute($"ReportView", typeof(ReportView));
#endif
#if !LEFT_OUT_AddChildView
            Routing.RegisterRoute($"AddChildView", typeof(AddChildView));
#endif
#if !LEFT_OUT_PhotoDetailsView
            Routing.RegisterRoute($"PhotoDetailsView", typeof(PhotoDetailsView));
#endif
#if !LEFT_OUT_NewPlacementView
            Routing.RegisterRoute($"NewPlacementView", typeof(NewPlacementView));
#endif
#if !LEFT_OUT_UpdateChildProfileView
            Routing.RegisterRoute($"UpdateChildProfileView", typeof(UpdateChildProfileView));
#endif
            Routing.RegisterRoute($"FinanceInvoicesView", typeof(FinanceInvoicesView));
            Routing.RegisterRoute($"FinanceYearlyReportsView", typeof(FinanceYearlyReportsView));
            Routing.RegisterRoute($"DocumentsView", typeof(DocumentsView));
            Routing.RegisterRoute($"BookshelfView", typeof(BookshelfView));
#if !LEFT_OUT_ManageChildrenView
            Routing.RegisterRoute($"ManageChildrenView", typeof(ManageChildrenView));
#endif
#if !LEFT_OUT_ManageEventsView
            Routing.RegisterRoute($"ManageEventsView", typeof(ManageEventsView));
#endif
#if !LEFT_OUT_EditPlacementView
            Routing.RegisterRoute($"EditPlacementView", typeof(EditPlacementView));
#endif
#if !LEFT_OUT_EditSiblingsPlacementView
            Routing.RegisterRoute($"EditSiblingsPlacementView", typeof(EditSiblingsPlacementView));
#endif
        }

        protected override void OnNavigated(ShellNavigatedEventArgs args)
        {
            base.OnNavigated(args);

            // OnNavigated runs after every Shell navigation, so a culture that uses the Um Al-Qura
            // calendar is swapped out again each time a page is shown. The comparison is against
            // the exact calendar type, so a culture with any other calendar is left unchanged.
            if (Thread.CurrentThread.CurrentCulture.Calendar.GetType() == typeof(System.Globalization.UmAlQuraCalendar))
            {
                // Only the current thread's formatting culture is replaced. CurrentUICulture is
                // not touched, so translated resources keep the user's language and only dates and
                // numbers fall back to invariant formatting.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            }
        }
    }
}
