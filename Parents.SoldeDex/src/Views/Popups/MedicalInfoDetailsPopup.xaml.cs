/*
 * A popup that edits a copy of a MedicalInfo and passes that copy to a caller-supplied command on
 * save. The constructor builds the copy and exposes it through the change-notifying MedicalInfo
 * property. Save runs the command with the copy and closes the popup, while cancel only closes it,
 * so the caller's object never receives the edits.
 */
using System;
using System.Windows.Input;
using Common.SoldeDex.Abstractions;
using Parents.SoldeDex.Communication.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalInfoDetailsPopup : BasePopup
    {
        public MedicalInfoDetailsPopup(MedicalInfo medicalInfo, ICommand saveCommand)
        {
            // IsAllowedShare starts as true when ChangedDate is default, which marks a record with
            // no recorded change; otherwise the stored value is kept.
            MedicalInfo = new MedicalInfo
            {
                GeneralMedicalInfo = medicalInfo.GeneralMedicalInfo,
                AllergiesNotes = medicalInfo.AllergiesNotes,
                InjectionsNotes = medicalInfo.InjectionsNotes,
                IsAllowedShare = medicalInfo.ChangedDate == default ? true : medicalInfo.IsAllowedShare,
                IsVaccinationProgram = medicalInfo.IsVaccinationProgram,
                ChangedDateString = medicalInfo.ChangedDateString,
                ChangedByParent = medicalInfo.ChangedByParent,
                ChangedByParentId = medicalInfo.ChangedByParentId,
                ConfirmedDateString = medicalInfo.ConfirmedDateString,
                ConfirmedByEmployee = medicalInfo.ConfirmedByEmployee
            };

            _saveCommand = saveCommand;

            On<iOS>().SetUseSafeArea(false);

            InitializeComponent();
            if(Device.RuntimePlatform == Device.iOS)
                Popup.HasSystemPadding = false;
        }

        private MedicalInfo medicalInfo;

        public MedicalInfo MedicalInfo
        {
            get => medicalInfo;
            set
            {
                // Assigning the same instance returns early, so no change notification is raised.
                if (Equals(medicalInfo, value)) return;
                medicalInfo = value;
                OnPropertyChanged();
            }
        }

        private readonly ICommand _saveCommand;

        private void OnSaveButtonClicked(object sender, EventArgs e)
        {
            // IsBusy stops a second tap from running the save command again while the first run is
            // still in progress.
            if (IsBusy)
                return;

            IsBusy = true;

            _saveCommand?.Execute(MedicalInfo);
            
            IsBusy = false;
            
            PopupNavigation.Instance.PopAsync();
        }

        private void OnCancelButtonClicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }
    }
}
