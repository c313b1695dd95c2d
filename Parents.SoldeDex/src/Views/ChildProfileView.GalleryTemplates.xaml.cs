/*
 * Builds the code-defined list templates for the child profile page, one showing a centered,
 * translated loading label and one producing gallery item views, plus a helper that looks up
 * resources on the page first and then on the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.Views.Entities;
using Common.SoldeDex.Helpers;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Helpers;
using Common.SoldeDex.Enums;
using Parents.SoldeDex.Communication.Models;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Device = Xamarin.Forms.Device;
using PermissionStatus = Xamarin.Essentials.PermissionStatus;
using Debug = System.Diagnostics.Debug;
using DLToolkit.Forms.Controls;
using Plugin.Connectivity;
using Parents.SoldeDex.Interfaces;
using SelviLia.Framework.Mobile.Storage;
using SelviLia.Framework.Mobile.UI;
using CarouselView.FormsPlugin.Abstractions;

namespace Parents.SoldeDex.Views
{
    public partial class ChildProfileView : ContentPage, IEventsClearingPage, IRefreshablePage, IChildProfilePage
    {
        #region Templates

        private DataTemplate CreateLoadingTemplate()
        {
            return new DataTemplate(() =>
            {
                // The text comes from calling the translate extension's ProvideValue directly with
                // no service provider, because the template is built in code rather than XAML.
                Label loadingLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = (Color)FindStaticResource("TextColorBlack"),
                    Text = (string)new TranslateExtension { Text = "Loading" }.ProvideValue(null)
                };

                // The label is wrapped in a ViewCell so that the template yields a cell.
                return new ViewCell { View = loadingLabel };
            });
        }

        private DataTemplate CreateGalleryItemTemplate()
        {
            // The factory runs once per realized item, so each item gets its own GalleryItemView.
            return new DataTemplate(() => new GalleryItemView());
        }

        private object FindStaticResource(string key)
        {
            // A key defined on the page overrides one with the same name in the application
            // dictionary.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;

            // The application dictionary is the last place searched.
            return Application.Current.Resources[key];
        }

        #endregion
    }
}
