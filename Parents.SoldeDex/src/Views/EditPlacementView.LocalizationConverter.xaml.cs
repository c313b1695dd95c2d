/*
 * Gives the edit placement page a text converter backed by the interface localization map, and
 * builds the page from its compiled XAML.
 */
using Common.SoldeDex;
using Common.SoldeDex.Communication;
using Common.SoldeDex.Enums;
using Common.SoldeDex.Extensions;
using SelviLia.Framework.Mobile.Native.UI;
using SelviLia.Framework.Mobile.Native.UI.Base;
using SelviLia.Framework.Mobile.Native.UI.Controls;
using SelviLia.Framework.Mobile.Native.UI.Pages.MenuPages;
using SelviLia.Framework.Mobile.Native.UI.TemplateSelectors;
using SelviLia.Framework.Mobile.Native.UI.ViewModels;
using SelviLia.Framework.Mobile.Signaling.Messages.Base;
using SelviLia.Framework.Ui;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Interfaces;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPlacementView : ContentPage, IEditPlacementPage, IRefreshablePage
    {
        /// <summary>
        /// The map is read from UIManager.Instance on every call rather than captured once, so
        /// lookups use whatever map is loaded then.
        /// </summary>
        private readonly Func<string, string> _localizationConverter = text => UIManager.Instance.LocalizationMaps.InterfaceLocalizationMap.TryGetLocalizationBackIndex(text);

        public EditPlacementView()
        {
            // Creates the XAML-declared controls, so it must run before any code touches them.
            InitializeComponent();
        }
    }
}
