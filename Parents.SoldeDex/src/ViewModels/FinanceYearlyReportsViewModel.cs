/*
 * Shows a parent's yearly financial reports, filtered by an administration the user picks. On
 * construction it captures the parent id, registers its attributed signal handlers and sends two
 * requests: one for the parent's administrations and one for reports. Changing
 * SelectedYearlyReportsAdministration empties YearlyReports and asks again for that
 * administration, and the success handler appends only answers matching the current selection.
 * Open, download and share each send their own signal carrying the parent id, the report id and a
 * filename built from one shared resource format; the details popup reuses the download and share
 * commands. Before and finalizer handlers toggle IsBusy, and fail handlers show the error.
 */
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.Views.Popups;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace Parents.SoldeDex.ViewModels
{
    public class FinanceYearlyReportsViewModel : BaseViewModel
    {
        /// <summary>
        /// Read once in the constructor from ParentManager's profile and sent with every signal, so
        /// an instance keeps serving the parent it was built for.
        /// </summary>
        private readonly int _parentId;
        /// <summary>
        /// Static, so the resource lookup happens once per type rather than per instance; the
        /// report id is its only format argument, so open, download and share build the same
        /// filename for a given report.
        /// </summary>
        private static readonly string YearlyReportFilenameFormat = AppResourcesService.Instance.GetValue("YearlyReportFilenameFormat");

        private AdministrationModel _selectedYearlyReportsAdministration;

        public ObservableRangeCollection<YearlyReportModel> YearlyReports { get; }
        public ObservableRangeCollection<AdministrationModel> YearlyReportsAdministrations { get; }

        public ICommand DownloadYearlyReportCommand => new DelegateCommand(DownloadYearlyReport);
        public ICommand OpenYearlyReportCommand => new DelegateCommand(OpenYearlyReport);
        public ICommand ShareYearlyReportCommand => new DelegateCommand(ShareYearlyReport);
        public IAsyncCommand<YearlyReportModel> OpenYearlyReportDetailsCommand => new AsyncCommand<YearlyReportModel>(OpenYearlyReportDetailsAsync);

        public AdministrationModel SelectedYearlyReportsAdministration
        {
            get => _selectedYearlyReportsAdministration;
            set
            {
                // Reassigning the same administration returns here, so it neither clears the list
                // nor sends a duplicate request.
                if (_selectedYearlyReportsAdministration == value) return;

                _selectedYearlyReportsAdministration = value;
                OnPropertyChanged(nameof(SelectedYearlyReportsAdministration));
                // Clearing before the request is required because GetYearlyReportsSuccess appends;
                // without it, reports of the previous administration would stay in the list.
                ClearYearlyReportsSearch();
                // A null selection sends a null administration id.
                SignalDispatcher?.SendSignal(new GetYearlyReportsSignal(_parentId, value?.Id));
            }
        }

        public FinanceYearlyReportsViewModel() : base(AppResourcesService.Instance.GetValue("FinanceTitle"), AppResourcesService.Instance.GetValue("FinanceTitle"))
        {
            // Both collections exist before OnInitialize sends the first requests, since the
            // success handlers write into them.
            YearlyReports = new ObservableRangeCollection<YearlyReportModel>();
            YearlyReportsAdministrations = new ObservableRangeCollection<AdministrationModel>();

            var parentManager = ServiceContainerManager.Default.Resolve<ParentManager>();
            _parentId = parentManager.ParentProfile.Id;

            OnInitialize();
        }

        public void OnInitialize()
        {
            // Handlers are registered before any signal is sent so the Before, Success, Fail and
            // Finalizer handlers of this instance receive the answers to the requests below.
            SignalDispatcher.InitializeListeners(this);
            SignalDispatcher.SendSignal(new GetParentAdministrationSignal(_parentId));
            // Nothing is selected yet at construction, so this first request carries a null
            // administration id, and its answer passes the filter in GetYearlyReportsSuccess only
            // while the selection is still null.
            SignalDispatcher.SendSignal(new GetYearlyReportsSignal(_parentId, SelectedYearlyReportsAdministration?.Id));

            IsBusy = false;
            IsInit = true;
        }

        public override void Dispose()
        {
            // Listeners are removed first, so handlers on this instance stop receiving answers
            // before the collections are emptied.
            SignalDispatcher.ClearListeners(this);

            YearlyReportsAdministrations.Clear();

            // Going through the setter clears the reports when something was selected; when the
            // selection was already null the setter returns early, which is why the reports are
            // cleared again below.
            SelectedYearlyReportsAdministration = null;

            ClearYearlyReportsSearch();

            IsInit = false;

            base.Dispose();
        }

        private void ClearYearlyReportsSearch()
        {
            YearlyReports.Clear();
        }

        private void OpenYearlyReport(object parameter)
        {
            if (parameter is YearlyReportModel yearlyReport)
                SignalDispatcher.SendSignal(new OpenYearlyReportSignal(_parentId, yearlyReport.Id, string.Format(YearlyReportFilenameFormat, yearlyReport.Id)));
        }

        /// <summary>
        /// The popup receives the download and share commands, so actions taken in it go through
        /// the same signal path as the list.
        /// </summary>
        private async Task OpenYearlyReportDetailsAsync(YearlyReportModel yearlyReport)
            => await new YearlyReportDetailsPopup(yearlyReport, DownloadYearlyReportCommand, ShareYearlyReportCommand).ShowAsync();

        private void DownloadYearlyReport(object parameter)
        {
            if (parameter is YearlyReportModel yearlyReport)
                SignalDispatcher.SendSignal(new DownloadYearlyReportSignal(_parentId, yearlyReport.Id, string.Format(YearlyReportFilenameFormat, yearlyReport.Id)));
        }

        private void ShareYearlyReport(object parameter)
        {
            if (parameter is YearlyReportModel yearlyReport)
                SignalDispatcher.SendSignal(new ShareYearlyReportSignal(_parentId, yearlyReport.Id, string.Format(YearlyReportFilenameFormat, yearlyReport.Id)));
        }

        #region Signals

        #region GetYearlyReportSignal

        [SignalListener(ExecutionStage.Before)]
        private void GetYearlyReportsBefore(GetYearlyReportsSignal signal)
            => IsBusy = true;

        /// <summary>
        /// Appends rather than replaces; callers clear YearlyReports before each request. A late
        /// answer for another administration than the one now selected is left out.
        /// </summary>
        [SignalListener(ExecutionStage.Success)]
        private void GetYearlyReportsSuccess(GetYearlyReportsSignal signal)
        {
            // Example: with administration 7 selected, a late answer for administration 3 stops
            // here and the list keeps only administration 7's reports.
            if (signal.AdministrationId != SelectedYearlyReportsAdministration?.Id) return;

            YearlyReports.AddRange(signal.YearlyReports, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
        }

        [SignalListener(ExecutionStage.Fail)]
        private void GetYearlyReportsOnFail(GetYearlyReportsSignal signal)
            => this.ShowErrorAsync(signal);

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetYearlyReportsFinalizer(GetYearlyReportsSignal signal)
            => IsBusy = false;

        #endregion

        #region DownloadYearlyReportSignal

        [SignalListener(ExecutionStage.Before)]
        private void DownloadYearlyReportBefore(DownloadYearlyReportSignal signal)
            => IsBusy = true;

        [SignalListener(ExecutionStage.Fail)]
        private void DownloadYearlyReportOnFail(DownloadYearlyReportSignal signal)
            => this.ShowErrorAsync(signal);

        [SignalListener(ExecutionStage.Finalizer)]
        private void DownloadYearlyReportFinalizer(DownloadYearlyReportSignal signal)
            => IsBusy = false;

        #endregion

        #region ShareYearlyReportSignal

        /// <summary>
        /// Share has no Before or Finalizer handler, so sharing never toggles IsBusy.
        /// </summary>
        [SignalListener(ExecutionStage.Fail)]
        private void ShareYearlyReportOnFail(ShareYearlyReportSignal signal)
            => this.ShowErrorAsync(signal);

        #endregion

        #region GetParentAdministrationsSignal

        [SignalListener(ExecutionStage.Before)]
        private void GetParentAdministrationsBefore(GetParentAdministrationSignal signal)
            => IsBusy = true;

        [SignalListener(ExecutionStage.Success)]
        private void GetParentAdministrationsSuccess(GetParentAdministrationSignal signal)
        {
            // Clearing first makes a repeated answer replace the administrations instead of
            // duplicating them.
            YearlyReportsAdministrations.Clear();
            YearlyReportsAdministrations.AddRange(signal.Administrations, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
        }

        [SignalListener(ExecutionStage.Fail)]
        private void GetParentAdministrationsOnFail(GetParentAdministrationSignal signal)
            => this.ShowErrorAsync(signal);

        [SignalListener(ExecutionStage.Finalizer)]
        private void GetParentAdministrationsFinalizer(GetParentAdministrationSignal signal)
            => IsBusy = false;

        #endregion

        #endregion
    }
}
