/*
 * Handles check-box changes and refresh requests for the siblings placement page, within the
 * partial EditSiblingsPlacementView class. The check-box handler logs any exception as an error
 * through ViewModel.Logger, then shows its message in an alert through ViewModel.PageService.
 */
using System;
using Common.SoldeDex.Models.CommunicationModel;
using Parents.SoldeDex.Common;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Logging;
using Parents.SoldeDex.Nanny.ViewModels;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.ViewModels.Rooms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSiblingsPlacementView : ContentPage, IEditSiblingsPlacementPage, IRefreshablePage
    {
        /// <summary>
        /// Because this handler is async void, the event raiser cannot await it or observe its
        /// exceptions, so the catch blocks end them here.
        /// </summary>
        async void CheckBox_CheckChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Parents.SoldeDex.ResponseException rex)
            {
                // This clause must come before the general Exception clause, since C# rejects a
                // catch placed after one for its base type.
                ViewModel.Logger.Log(rex, LogType.Error);
                await ViewModel.PageService.DisplayAlert(SystemText.ErrorOccurredTitle, rex.Message, SystemText.OK);
            }
            catch (Exception ex)
            {
                ViewModel.Logger.Log(ex, LogType.Error);
                await ViewModel.PageService.DisplayAlert(SystemText.ErrorOccurredTitle, ex.Message, SystemText.OK);
            }
        }

        /// <summary>
        /// Implements IRefreshablePage; calling it changes no state.
        /// </summary>
        public void Refresh()
        {
        }
    }
}
