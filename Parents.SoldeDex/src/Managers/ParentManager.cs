/*
 * Reacts to signals from the dispatcher. OnSignal listeners call NannyService and put any answer
 * back on the signal for the sender to read. OnSuccess and OnFail listeners update the kept state
 * or tell the user. The profile and the city, nationality and salutation lists come from the
 * ConnectToOrganizationSignal that OrganizationManager filled, and a profile update replaces them.
 * A successful log-out clears the profile and e-mail. Registration sends form strings of key=value
 * pairs joined by '&', with each value passed through ToContent.
 */
using System.Collections.Generic;
using System.Linq;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Communication.Extensions;
using Parents.SoldeDex.Communication.Models.Extensions;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Managers
{
    /// <summary>
    /// Keeps the connected parent's profile and the lists its forms choose from, and handles the
    /// parent's disclaimer.
    /// </summary>
    public class ParentManager : BaseManager
    {
        /// <summary>
        /// Joined with the parent's id to form the profile update path.
        /// </summary>
        private const string UrlParents = "parents";
        /// <summary>
        /// Passed to MediaManager with the parent's id when a local photo must be uploaded.
        /// </summary>
        private const string UrlParentPhotoUpload = "parents/upload-image";

        /// <summary>
        /// Genders is filled only here, from resource texts read when the manager is built.
        /// </summary>
        public ParentManager()
        {
            // Same order as the server's gender values: male, female, not specified.
            Genders = new List<string>
            {
                AppResourcesService.Instance.GetValue("AdultMale"),
                AppResourcesService.Instance.GetValue("AdultFemale"),
                AppResourcesService.Instance.GetValue("GenderNotSpecified")
            };
        }

        /// <summary>
        /// Set on a successful connect and on each profile update, and null after log-out.
        /// </summary>
        public UserEntityViewModel ParentProfile { get; private set; }

        /// <summary>
        /// The e-mail the parent logged in with.
        /// </summary>
        public string ParentProfileEmail { get; set; }

        /// <summary>
        /// Its index follows the constructor's order; it is never replaced afterwards.
        /// </summary>
        public List<string> Genders { get; private set; }

        /// <summary>
        /// Replaced on connect; a profile update keeps the old list when the server sends none.
        /// </summary>
        public List<string> Cities { get; private set; }

        public List<string> Nationalities { get; private set; }

        /// <summary>
        /// Holds only the names of the server's salutations, and is null when the connect answer
        /// had none.
        /// </summary>
        public List<string> Salutations { get; private set; }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void ConnectToOrganizationSignalSuccess(ConnectToOrganizationSignal signal)
        {
            // Takes the values that OrganizationManager's OnSignal listener put on the same
            // signal.
            ParentProfile = signal.UserEntityViewModel;
            Cities = signal.Cities;
            Nationalities = signal.Nationalities;
            Salutations = signal.Salutations?.Select(s => s.Name).ToList();
        }

        /// <summary>
        /// Asks the server to mail a password reset; a refusal comes back as the signal's error
        /// and is shown.
        /// </summary>
        [SignalListener(ExecutionStage.OnSignal)]
        private void ForgotSignalOn(ForgotSignal signal)
        {
            var model = NannyService.GetForgotPassword(signal.Email);
            // A refusal is reported through ErrorMessage and SendException rather than by throwing
            // here.
            if (!model.Success)
            {
                signal.ErrorMessage = model.Message;
                SendException(AppResourcesService.Instance.GetValue("ForgotTitle"), model.Message);
            }
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void GetRegisterDataSignalOn(GetRegisterDataSignal signal)
        {
            signal.RegisterEntityViewModel = new RegisterEntityViewModel(NannyService.GetRegisterData());
        }

        /// <summary>
        /// The organisations, with their locations, that offer the type of care in the city.
        /// </summary>
        [SignalListener(ExecutionStage.OnSignal)]
        private void GetRegisterLocationSignalOn(GetRegisterLocationSignal signal)
        {
            // The path is the type of care, then '/', then the city. For care "A" and city "B" it
            // is "A/B" if ToContent leaves them unchanged.
            signal.OrganizationsAndLocations = NannyService
                .GetRegisterLocation($"{signal.TypeOfCare.ToContent()}/{signal.City.ToContent()}")
                .Select(location => new LocationEntityViewModel(location)).ToList();
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void RegisterSignalOn(RegisterSignal signal)
        {
            var register = signal.RegisterEntityViewModel;
            // A single form string of ten key=value pairs in this fixed order, each value passed
            // through ToContent; the server's answer is not read.
            NannyService.ParentRegister($"first_name={register.FirstName.ToContent()}&email={register.Email.ToContent()}" +
                $"&phone={register.Phone.ToContent()}&child_name={register.ChildName.ToContent()}" +
                $"&type_of_care={register.TypeOfCare.ToContent()}&city={register.City.ToContent()}" +
                $"&organization={register.Organization.ToContent()}&location1={register.Location1.ToContent()}" +
                $"&location2={register.Location2.ToContent()}&location3={register.Location3.ToContent()}");
        }

        /// <summary>
        /// The photos are uploaded first; the report names them by the addresses the server gave.
        /// </summary>
        [SignalListener(ExecutionStage.OnSignal)]
        private void SendReportSignalOn(SendReportSignal signal)
        {
            NannyService.SendReport(new SendReportRequest
            {
                AppName = signal.AppName,
                OrganizationUrl = signal.OrganizationUrl,
                OrganizationId = signal.OrganizationId,
                UserId = signal.UserId,
                Photos = signal.Photos.Select(photo => new Photo { Id = photo.Id, Path = NannyService.UploadPhoto(photo.Path).Message }).ToList(),
                Report = signal.Report,
                AppVersion = signal.AppVersion,
                DeviceModel = signal.DeviceInfo.DeviceModel,
                OS = signal.DeviceInfo.OS,
                OSVersion = signal.DeviceInfo.OSVersion
            });
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void RemoveAccountSignalOn(RemoveAccountSignal signal)
        {
            NannyService.RemoveAccount(signal.Email);
        }

        /// <summary>
        /// The removed account's session is over on the server, so the app logs out.
        /// </summary>
        [SignalListener(ExecutionStage.OnSuccess)]
        private void RemoveAccountSignalSuccess(RemoveAccountSignal signal)
        {
            new LogoutViewModel().Logout();
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void RemoveAccountSignalFail(RemoveAccountSignal signal)
        {
            // Shows the inner exception's message, which is null when the failure has no inner
            // exception.
            SendException(AppResourcesService.Instance.GetValue("RemoveAccount"), signal.Exception.InnerException?.Message);
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void SetPasswordSignalOn(SetPasswordSignal signal)
        {
            // The e-mail and password are passed through as given, with no checks here.
            NannyService.SetPassword(signal.UserEmail, signal.Password);
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void ChangePasswordSignalOn(ChangePasswordSignal signal)
        {
            NannyService.ChangePassword(signal.NewPassword, signal.OldPassword);
        }

        /// <summary>
        /// A new local photo goes up first, so the profile the server sends back already shows it;
        /// that profile then replaces ParentProfile.
        /// </summary>
        [SignalListener(ExecutionStage.OnSignal)]
        private void ParentProfileUpdateSignalOn(ParentProfileUpdateSignal signal)
        {
            var viewModel = signal.UserEntityViewModel;
            // A photo is uploaded only when it is non-empty, is not the default user image text,
            // and is not a valid URI.
            if (!string.IsNullOrEmpty(viewModel.Photo) &&
                viewModel.Photo != AppResourcesService.Instance.GetValue("SystemDefaultUser") && !viewModel.Photo.IsValidUri())
            {
                ServiceContainerManager.Default.Resolve<MediaManager>().UploadPhotoToServer(UrlParentPhotoUpload, viewModel.Id, viewModel.Photo);
            }
            // For a parent with id 42 the path is "parents/42"; the body comes from the entity's
            // update string.
            var model = NannyService.ParentProfileUpdate($"{UrlParents}/{viewModel.Id}", viewModel.Entity.GetParentUpdateString());
            // The server's answer becomes a new view model; the one carried by the signal is not
            // kept.
            ParentProfile = new UserEntityViewModel(model);
            // A null list from the server keeps the previous one rather than clearing it.
            Cities = model.Cities ?? Cities;
            Nationalities = model.Nationalities ?? Nationalities;
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void UpdateChildrenAddressesSignalOn(UpdateChildrenAddressesSignal signal)
        {
            // Passes the address fields and the selected children's ids through unchanged.
            NannyService.UpdateChildrenAddresses(signal.ParentId, signal.SelectedChildrenIds, signal.Street, signal.HouseNumber,
                signal.HouseNumberAddition, signal.Zipcode, signal.City);
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void IsAgreeDisclaimerSignalOn(IsAgreeDisclaimerSignal signal)
        {
            // Each disclaimer answer is left on the signal's Response for the sender to read.
            signal.Response = NannyService.IsAgreeDisclaimer(signal.Id);
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void GetDisclaimerSignalOn(GetDisclaimerSignal signal)
        {
            signal.Response = NannyService.GetDisclaimer(signal.Culture);
        }

        [SignalListener(ExecutionStage.OnSignal)]
        private void AcceptDisclaimerSignalOn(AcceptDisclaimerSignal signal)
        {
            signal.Response = NannyService.AcceptDisclaimer(signal.Id);
        }

        [SignalListener(ExecutionStage.OnSuccess)]
        private void LogoutSignalSuccess(LogoutSignal signal)
        {
            // Genders, Cities, Nationalities and Salutations stay after log-out; the next connect
            // replaces the last three.
            ParentProfile = null;
            ParentProfileEmail = null;
        }
    }
}
