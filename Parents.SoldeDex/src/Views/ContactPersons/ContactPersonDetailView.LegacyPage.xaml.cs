/*
 * Shows one contact person's details on a page. The constructor that takes an id reads the logged
 * user's role flags and the window width, applies theme colours, then starts loading the detail
 * without waiting for it. The load stores the result in _contactPersonDetail, and the edit, call
 * and email handlers read that field. Any failure during the load shows an alert. OnAppearing
 * reloads the data when ContactPersonDetailService reports IsRefreshable, then clears that flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PCLStorage;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Common.SoldeDex.Entities;
using Parents.SoldeDex.GlobalResources;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Entities;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Parents.SoldeDex.Services;

namespace Parents.SoldeDex.Views.ContactPersons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPersonDetailView : Xamarin.Forms.ContentPage, IContactPersonDetail, IRefreshablePage
    {
        private int _contactPersonId;
        private ContactPersonItem _contactPersonDetail;
        private ContactPersonDetailView contactPersonDetailView;
        private bool _isBabysitter;
        private bool _isParent;
        private int _coreWindowWidth;

        #region CONSTRUCTORS
        public ContactPersonDetailView()
        {
            InitializeComponent();
            this.BackgroundColor = Color.White;
            // Both role flags are read once from the session, at construction.
            _isBabysitter = SessionOld.LoggedUserInfo.IsBabysitter;
            _isParent = SessionOld.LoggedUserInfo.IsParent;
            // Convert.ToInt32 rounds the double width to the nearest integer, so 360.6 becomes
            // 361.
            _coreWindowWidth = Convert.ToInt32(App.CoreWindow.Size.Width);
        }

        public ContactPersonDetailView(int? contactPersonId)
        {
            InitializeComponent();
            this.BackgroundColor = Color.White;
            _isBabysitter = SessionOld.LoggedUserInfo.IsBabysitter;
            _isParent = SessionOld.LoggedUserInfo.IsParent;

            // contactPersonId must have a value, because casting a null int? throws
            // InvalidOperationException.
            this._contactPersonId = (int)contactPersonId;
            _coreWindowWidth = Convert.ToInt32(App.CoreWindow.Size.Width);

            updateColorsAndImages();
            // The load is not awaited, so the constructor returns before any data arrives. Until
            // then _contactPersonDetail stays null, which is why the handlers check it before use.
            GetContactPersonDetail();
        }
        #endregion

        private void RefreshData()
        {
            // The address section is collapsed before reloading, so the page reopens in its
            // default state.
            AddressExpander.IsExpanded = false;
            GetContactPersonDetail();
        }

        #region FIND AND SET CONTROLS

        /// <summary>
        /// Metóda, ktorá je volaná po načítaní celej stránky.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ContactPersonDetailService contactPersonDetailService = new ContactPersonDetailService();
            if(contactPersonDetailService.IsRefreshable)
                RefreshData();
            // The flag is cleared after the check, so the next appearance reloads only if
            // something sets the flag again.
            contactPersonDetailService.IsRefreshable = false;
        }
        #endregion

        #region FIND AND SET RESOURCES
        private async Task GetPhotoFromResources(string s)
        {
        }
        #endregion

        #region GET DETAIL OF CONTACT PERSON
        /// <summary>
        /// Metóda, ktorá sa zavolá po stlačení v menu na určeného kontaktu.
        /// Metóda server zavolaním Web Service načíta detail o danom kontakte a pripraví ich do view na zobrazenie.
        /// </summary>
        private async void GetContactPersonDetail()
        {
            ContactPersonCommunication contactPersonCommunication = new ContactPersonCommunication(_contactPersonId);

            #region TRY
            try
            {
                await contactPersonCommunication.SetContactPersonDetail();
                _contactPersonDetail = contactPersonCommunication.CPDetail;

                #region SET PHOTO
                // The photo step runs only when a detail was returned and it has a non-empty photo
                // path.
                if (_contactPersonDetail != null && !String.IsNullOrEmpty(_contactPersonDetail.Photo))
                {
                    string[] lastStrings = _contactPersonDetail.Photo.Split('/');
                    // This takes the last path segment as the file name: "img/cp/12.jpg" gives
                    // "12.jpg", and a path with no '/' is used whole.
                    string s = lastStrings[lastStrings.Count() - 1];

                    await GetPhotoFromResources(s);
                }
                #endregion
            }
            #endregion
            #region CATCH
            catch (WebException)
            {
                // Network errors and all other errors show the same alert. The WebException clause
                // has to come first because it is the more specific type.
                await DisplayAlert("", LanguageResource.ContactPersonDetailView_ERROR_COMMUNICATION_FAIL, LanguageResource.General_Close);
            }
            catch (Exception)
            {
                await DisplayAlert("", LanguageResource.ContactPersonDetailView_ERROR_COMMUNICATION_FAIL, LanguageResource.General_Close);
            }
            #endregion

        }
        #endregion

        #region BUTTONS CLICK
        /// <summary>
        /// Button, ktorý prepne na detail stránky v menu
        /// </summary>
        private void EditButton_Clicked(object sender, EventArgs e)
        {
            // This passes the current detail, which is still null if the load hasn't finished,
            // along with this page.
            Navigation.PushAsync(new ContactPersonDetailEditView(_contactPersonDetail, this));
        }

        /// <summary>
        /// Vráti návrat na view s kontaktmi.
        /// </summary>
        private async void GoBackButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void workButton_Clicked(object sender, EventArgs e)
        {
            // The call is placed only when the detail is loaded and a work number is present.
            if (_contactPersonDetail?.WorkPhoneNumber10 != null) PhoneCaller.CallPhone(_contactPersonDetail.WorkPhoneNumber10);
        }
        private void homeButton_Clicked(object sender, EventArgs e)
        {
            if (_contactPersonDetail?.HomePhoneNumber10 != null) PhoneCaller.CallPhone(_contactPersonDetail.HomePhoneNumber10);
        }

        private async void emailButton_Clicked(object sender, EventArgs e)
        {
            // This opens a mail draft with an empty subject and body, addressed to the contact's
            // email.
            if (_contactPersonDetail?.Email != null) await Xamarin.Essentials.Email.ComposeAsync("", "", _contactPersonDetail.Email);
        }
        #endregion
        private async void backIcon_Tapped(object sender, EventArgs e)
        {
            // On iOS the page is popped from the navigation stack, and on other platforms it is
            // closed as a modal page.
            if (Device.RuntimePlatform == Device.iOS)
            {
                await Navigation.PopAsync();
            }
            else
            {
                await Navigation.PopModalAsync();
            }
        }
        private async void updateColorsAndImages()
        {
            // Colours come as hex strings from the shared GlobalSetting instance and are parsed
            // with Color.FromHex.
            this.photo.BackgroundColor = Color.FromHex(GlobalSetting.Instance.ColorHeaderEvents);
            this.StackLayoutInfo.BackgroundColor = Color.FromHex(GlobalSetting.Instance.ColorBackgroundListItem);

            this.ContactDetailView.BackgroundColor = Color.FromHex(GlobalSetting.Instance.ColorBackgroundListItem);
        }
    }
}
