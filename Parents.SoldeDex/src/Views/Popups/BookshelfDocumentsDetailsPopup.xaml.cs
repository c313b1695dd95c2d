/*
 * Shows one document in a popup and passes it to download or share commands supplied by the
 * caller. Each button handler sets IsBusy around the command call so repeated taps during Execute
 * are ignored.
 */
using System;
using System.Windows.Input;
using Parents.SoldeDex.Communication.Models;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
  public partial class BookshelfDocumentsDetailsPopup
  {
    private readonly ICommand _downloadCommand;
    private readonly ICommand _shareCommand;

    public AllDocumentsResponse.DocumentModel Document { get; }

    public BookshelfDocumentsDetailsPopup(
      AllDocumentsResponse.DocumentModel document, ICommand downloadCommand, ICommand shareCommand)
    {
      Document = document;

      _downloadCommand = downloadCommand;
      _shareCommand = shareCommand;

      // Turns off the iOS safe area for this page so content is not inset by system margins.
      On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(false);

      InitializeComponent();

      if (Device.RuntimePlatform == Device.iOS)
      {
        Popup.HasSystemPadding = false;
      }
    }

    private void OnDownloadPDFButtonClicked(
      object sender,
      EventArgs e)
    {
      if (IsBusy)
        return;

      IsBusy = true;
      // A null command leaves the button inert; the shown Document is the command parameter.
      _downloadCommand?.Execute(Document);
      IsBusy = false;
    }

    private void OnShareButtonClicked(
      object sender,
      EventArgs e)
    {
      if (IsBusy)
        return;

      IsBusy = true;
      _shareCommand?.Execute(Document);
      IsBusy = false;
    }
  }
}
