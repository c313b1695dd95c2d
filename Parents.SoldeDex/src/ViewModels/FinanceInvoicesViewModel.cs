/*
 * Shows a parent's invoices as a paged list that can be filtered by administration, year and
 * debtor number, and lets the user open, download or share one invoice. Every request goes out as
 * a signal through SignalDispatcher, and the attributed listener methods get that signal back at
 * its Before, Success, OnFail and Final stages. Changing any filter empties the list, resets
 * paging and asks for page 1 again. Success answers are accepted only if they still match all
 * three filters, and each accepted answer appends one page. Scrolling near the end asks for the
 * next page while a further page is known to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Ui.Commands;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Resources;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.Views.Popups;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Parents.SoldeDex.ViewModels
{
    public class FinanceInvoicesViewModel : BaseViewModel
    {
        /// <summary>
        /// Parent profile id read in OnInitialize and passed in every signal this class sends.
        /// </summary>
        private int _parentId;
        private AdministrationModel _selectedInvoiceAdministration;
        private string _selectedInvoiceYear;
        private string _selectedInvoiceDebtorNumber;
        /// <summary>
        /// Set in the Before stage and cleared in the Final stage of an invoice request, so scroll
        /// triggers cannot stack requests.
        /// </summary>
        private bool _isInvoicesAlreadyLoading;
        /// <summary>
        /// Taken from the last accepted answer; drives InvoicesRemainingItemsThreshold and blocks
        /// paging once false.
        /// </summary>
        private bool _isInvoicesHaveNextPage;

        public ObservableRangeCollection<InvoiceModel> Invoices { get; }
        public ObservableRangeCollection<AdministrationModel> InvoicesAdministrations { get; }
        public ObservableRangeCollection<string> InvoicesYears { get; }
        public ObservableRangeCollection<string> InvoicesDebtorNumbers { get; }

        /// <summary>
        /// Each read builds a new command object, so raising a change for a command property gives
        /// the view a fresh instance.
        /// </summary>
        public ICommand DownloadInvoiceCommand => new DelegateCommand(DownloadInvoice);
        public ICommand OpenInvoiceCommand => new DelegateCommand(OpenInvoice);
        public ICommand ShareInvoiceCommand => new DelegateCommand(ShareInvoice);
        public ICommand InvoicesThresholdReachedCommand => new Command(InvoicesThresholdReached);
        public ICommand OpenInvoiceDetailsCommand => new DelegateCommand(async (object o) => await OpenInvoiceDetailsAsync(o));

        public AdministrationModel SelectedInvoiceAdministration
        {
            get => _selectedInvoiceAdministration;

            set
            {
                if (_selectedInvoiceAdministration == value) return;

                _selectedInvoiceAdministration = value;
                // Raised so the view reads InvoicesThresholdReachedCommand again after the filter
                // change.
                OnPropertyChanged(nameof(InvoicesThresholdReachedCommand));
                OnPropertyChanged(nameof(SelectedInvoiceAdministration));

                ClearInvoicesSearch();

                // ClearInvoicesSearch has just reset the page to 1, so this asks for the first
                // page under the new administration.
                SignalDispatcher?.SendSignal(new GetParentInvoicesSignal(_parentId, _invoicesCurrentPage, value?.Id,
                    SelectedInvoiceYear, SelectedInvoiceDebtorNumber));
            }
        }

        public string SelectedInvoiceYear
        {
            get => _selectedInvoiceYear;

            set
            {
                // The check runs before "all available" is mapped to empty, so picking "all
                // available" again while the year is already empty still clears the list and
                // reloads.
                if (_selectedInvoiceYear == value)
                    return;

                // Choosing "all available" stores an empty year and asks again for the invoices of
                // every year.
                if (value == SoldeDexAppResources.AllAvailable)
                {
                    value = string.Empty;

                    _selectedInvoiceYear = value;
                    OnPropertyChanged(nameof(InvoicesThresholdReachedCommand));
                    OnPropertyChanged(nameof(SelectedInvoiceYear));

                    ClearInvoicesSearch();

                    SignalDispatcher?.SendSignal(new GetParentInvoicesSignal(_parentId, _invoicesCurrentPage,
                        SelectedInvoiceAdministration?.Id, _selectedInvoiceYear, SelectedInvoiceDebtorNumber));
                }
                else
                {
                    _selectedInvoiceYear = value;
                    OnPropertyChanged(nameof(InvoicesThresholdReachedCommand));
                    OnPropertyChanged(nameof(SelectedInvoiceYear));

                    ClearInvoicesSearch();

                    SignalDispatcher?.SendSignal(new GetParentInvoicesSignal(_parentId, _invoicesCurrentPage,
                        SelectedInvoiceAdministration?.Id, _selectedInvoiceYear, SelectedInvoiceDebtorNumber));
                }
            }
        }

        public string SelectedInvoiceDebtorNumber
        {
            get => _selectedInvoiceDebtorNumber;

            set
            {
                if (_selectedInvoiceDebtorNumber == value) return;

                // Same as the year setter: "all available" stores an empty debtor number and asks
                // again for the invoices of every debtor number.
                if (value == SoldeDexAppResources.AllAvailable)
                {
                    value = string.Empty;

                    _selectedInvoiceDebtorNumber = value;
                    OnPropertyChanged(nameof(InvoicesThresholdReachedCommand));
                    OnPropertyChanged(nameof(SelectedInvoiceDebtorNumber));

                    ClearInvoicesSearch();

                    SignalDispatcher?.SendSignal(new GetParentInvoicesSignal(_parentId, _invoicesCurrentPage,
                        SelectedInvoiceAdministration?.Id, SelectedInvoiceYear, _selectedInvoiceDebtorNumber));
                }
                else
                {
                    _selectedInvoiceDebtorNumber = value;
                    OnPropertyChanged(nameof(InvoicesThresholdReachedCommand));
                    OnPropertyChanged(nameof(SelectedInvoiceDebtorNumber));

                    ClearInvoicesSearch();

                    SignalDispatcher?.SendSignal(new GetParentInvoicesSignal(_parentId, _invoicesCurrentPage,
                        SelectedInvoiceAdministration?.Id, SelectedInvoiceYear, _selectedInvoiceDebtorNumber));
                }
            }
        }

        /// <summary>
        /// Xamarin.Forms treats a threshold of -1 as off, so the view stops raising the threshold
        /// event once no further page exists.
        /// </summary>
        public int InvoicesRemainingItemsThreshold => _isInvoicesHaveNextPage ? 1 : -1;

        /// <summary>
        /// Next page to request; starts at 1, goes up by one per accepted answer and goes back to 1
        /// in ClearInvoicesSearch.
        /// </summary>
        private int _invoicesCurrentPage = 1;
        /// <summary>
        /// Read once for the type and filled with the invoice number to name the file for open,
        /// download and share.
        /// </summary>
        private static readonly string InvoiceFilenameFormat = AppResourcesService.Instance.GetValue("InvoiceFilenameFormat");

        public FinanceInvoicesViewModel() : base(AppResourcesService.Instance.GetValue("FinanceTitle"),
            AppResourcesService.Instance.GetValue("FinanceTitle"))
        {
            Invoices = new ObservableRangeCollection<InvoiceModel>();
            InvoicesAdministrations = new ObservableRangeCollection<AdministrationModel>();
            InvoicesDebtorNumbers = new ObservableRangeCollection<string>();

            // "All available" comes first so that picking it maps to an empty year in the setter;
            // after it come the current year and the 19 before it, so for year Y the list runs
            // from Y down to Y−19.
            var years = new List<string> {SoldeDexAppResources.AllAvailable};
            for (int i = 0; i < 20; i++)
                years.Add((DateTime.Today.Year - i).ToString());

            InvoicesYears = new ObservableRangeCollection<string>(years);

            OnInitialize();
        }

        public void OnInitialize()
        {
            // Listeners are registered before the first signals go out so that the stage methods
            // below see their answers.
            SignalDispatcher.InitializeListeners(this);

            _parentId = ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Id;

            SignalDispatcher.SendSignal(new GetParentAdministrationSignal(_parentId));
            // All filters are still unset here, so this first request asks for page 1 without
            // administration, year or debtor number.
            SignalDispatcher.SendSignal(new GetParentInvoicesSignal(_parentId, _invoicesCurrentPage,
                SelectedInvoiceAdministration?.Id, SelectedInvoiceYear, SelectedInvoiceDebtorNumber));
            SignalDispatcher.SendSignal(new GetDebtorNumbersSignal(_parentId));

            IsBusy = false;
            IsInit = true;
        }

        public override void Dispose()
        {
            // Listeners are removed first, so the requests sent by the setters below no longer
            // reach this instance's handlers.
            SignalDispatcher.ClearListeners(this);

            InvoicesAdministrations.Clear();
            InvoicesDebtorNumbers.Clear();

            // These two go through their setters, so each one also clears the list and sends a
            // request; the debtor number is written to its field, which skips that setter's reset
            // and request.
            SelectedInvoiceAdministration = null;
            SelectedInvoiceYear = null;
            _selectedInvoiceDebtorNumber = null;

            IsInit = false;
            ClearInvoicesSearch();

            base.Dispose();
        }

        private async Task OpenInvoiceDetailsAsync(object parameter)
        {
            // Any parameter that is not an InvoiceModel is ignored; the same guard opens the
            // download, open and share handlers.
            if (!(parameter is InvoiceModel invoice)) return;

            // The popup gets this instance's download and share commands, so its buttons take the
            // same signal paths as the list.
            var popup = new InvoiceDetailsPopup(invoice, DownloadInvoiceCommand, ShareInvoiceCommand);
            await popup.ShowAsync(true);
        }

        private void DownloadInvoice(object parameter)
        {
            if (!(parameter is InvoiceModel invoice)) return;

            SignalDispatcher.SendSignal(new DownloadInvoicesApprovedSignal(_parentId, invoice.Id, string.Format(InvoiceFilenameFormat, invoice.InvoiceNumber)));
        }

        private void OpenInvoice(object parameter)
        {
            if (!(parameter is InvoiceModel invoice)) return;

            SignalDispatcher.SendSignal(new OpenInvoiceSignal(_parentId, invoice.Id, string.Format(InvoiceFilenameFormat, invoice.InvoiceNumber)));
        }

        private void ShareInvoice(object parameter)
        {
            if (!(parameter is InvoiceModel invoice)) return;

            SignalDispatcher.SendSignal(new ShareInvoiceSignal(_parentId, invoice.Id, string.Format(InvoiceFilenameFormat, invoice.InvoiceNumber)));
        }

        private void InvoicesThresholdReached()
        {
            // Skips while an invoice request is still running or once the last answer said no page
            // follows.
            if (_isInvoicesAlreadyLoading || !_isInvoicesHaveNextPage)
                return;

            // Uses the current page counter, which the Success listener already moved on past the
            // page last shown.
            SignalDispatcher.SendSignal(new GetParentInvoicesSignal(_parentId, _invoicesCurrentPage,
                SelectedInvoiceAdministration?.Id, SelectedInvoiceYear, SelectedInvoiceDebtorNumber, false));
        }

        private void ClearInvoicesSearch()
        {
            // Assumes a next page exists until the first answer says otherwise, so the threshold
            // stays enabled for a fresh search.
            _invoicesCurrentPage = 1;
            _isInvoicesHaveNextPage = true;
            Invoices.Clear();
        }

        private void GetInvoicesAdministrationsSuccess(GetParentAdministrationSignal signal)
        {
            // Replaces the whole list so that a repeated answer does not duplicate
            // administrations.
            InvoicesAdministrations.Clear();
            InvoicesAdministrations.AddRange(signal.Administrations, System.Collections.Specialized.NotifyCollectionChangedAction.Add);
        }

        [SignalListener(ExecutionStage.Before)]
        private void GetParentInvoicesBefore(GetParentInvoicesSignal signal)
        {
            IsBusy = true;
            _isInvoicesAlreadyLoading = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetParentInvoicesSuccess(GetParentInvoicesSignal signal)
        {
            // A late answer for filters that are no longer selected is left out.
            if (signal.AdministrationId != SelectedInvoiceAdministration?.Id || signal.Year != SelectedInvoiceYear
                || signal.DebtorNumber != SelectedInvoiceDebtorNumber) return;

            // The threshold change is raised before the items are added, so the view knows whether
            // to keep paging when it sees the new rows.
            _isInvoicesHaveNextPage = signal.HasNextPage;
            OnPropertyChanged(nameof(InvoicesRemainingItemsThreshold));
            Invoices.AddRange(signal.Invoices, System.Collections.Specialized.NotifyCollectionChangedAction.Add);

            // Moves on only for accepted pages; for example, after page 1 is accepted the counter
            // is 2 and the next scroll trigger asks for page 2.
            _invoicesCurrentPage++;
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetParentInvoicesOnFail(GetParentInvoicesSignal signal)
        {
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Final)]
        private void GetParentInvoicesFinalizer(GetParentInvoicesSignal signal)
        {
            // Clears the busy flag and the loading guard set in the Before stage.
            IsBusy = false;
            _isInvoicesAlreadyLoading = false;
        }

        [SignalListener(ExecutionStage.Before)]
        private void GetDebtorNumbersBefore(GetDebtorNumbersSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetDebtorNumbersSuccess(GetDebtorNumbersSignal signal)
        {
            // Adds "all available" ahead of the numbers so that choosing it maps to an empty
            // debtor number in the setter; this list is not cleared here before adding.
            InvoicesDebtorNumbers.Add(SoldeDexAppResources.AllAvailable);
            InvoicesDebtorNumbers.AddRange(signal.DebtorNumbers.Select(dn => dn.DebtorNumber), System.Collections.Specialized.NotifyCollectionChangedAction.Add);
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetDebtorNumbersOnFail(GetDebtorNumbersSignal signal)
        {
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Final)]
        private void GetDebtorNumbersFinalizer(GetDebtorNumbersSignal signal)
        {
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.Before)]
        private void DownloadInvoicesApprovedBefore(DownloadInvoicesApprovedSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void DownloadInvoicesApprovedOnFail(DownloadInvoicesApprovedSignal signal)
        {
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Final)]
        private void DownloadInvoicesApprovedFinalizer(DownloadInvoicesApprovedSignal signal)
        {
            IsBusy = false;
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void ShareInvoiceOnFail(ShareInvoiceSignal signal)
        {
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Before)]
        private void GetParentAdministrationsBefore(GetParentAdministrationSignal signal)
        {
            IsBusy = true;
        }

        [SignalListener(ExecutionStage.Success)]
        private void GetParentAdministrationsSuccess(GetParentAdministrationSignal signal)
        {
            // Hands over to the shared handler that replaces the administration list.
            GetInvoicesAdministrationsSuccess(signal);
        }

        [SignalListener(ExecutionStage.OnFail)]
        private void GetParentAdministrationsOnFail(GetParentAdministrationSignal signal)
        {
            this.ShowErrorAsync(signal);
        }

        [SignalListener(ExecutionStage.Final)]
        private void GetParentAdministrationsFinalizer(GetParentAdministrationSignal signal)
        {
            IsBusy = false;
        }
    }
}
