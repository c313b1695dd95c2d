/*
 * Builds, in code, two view templates for the parent profile page: a small round photo, and a
 * password row with a validated entry and a save button. Both templates get their values only
 * through bindings to property and command names on their binding context. They share two helpers
 * that look up localized text and styles by key.
 */
#nullable enable
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.CustomControls;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    public partial class ParentProfileView : ContentPage
    {
        private object CreatePhotoTemplate()
        {
            // A fixed 24 by 24 size with AspectFill crops the bound photo to fill the square, and
            // the placeholder image shows until loading finishes.
            var photo = new CachedImage
            {
                Aspect = Aspect.AspectFill,
                LoadingPlaceholder = ImageSource.FromFile("default_user"),
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 24d,
                HeightRequest = 24d
            };
            photo.SetBinding(CachedImage.SourceProperty, "Photo");
            // The circle transformation runs on the downsampled image, so the round crop matches
            // the 24 unit view.
            photo.Transformations.Add(new CircleTransformation());
            return photo;
        }

        private object CreatePasswordTemplate()
        {
            // The layout is a two by two grid. The label sits in row 0, column 0. The entry fills
            // row 1 of the star column, and the button sits beside it in a column fixed at 100
            // wide.
            var grid = new Grid
            {
                Padding = new Thickness(30d, 10d, 10d, 10d)
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100d) });

            var currentPasswordLabel = new Label
            {
                Text = Translate("CurrentPassword"),
                FontSize = 10d,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(currentPasswordLabel, 0);
            Grid.SetColumn(currentPasswordLabel, 0);
            grid.Children.Add(currentPasswordLabel);

            var passwordEntry = new ValidationEntry
            {
                IsPassword = true
            };
            Grid.SetRow(passwordEntry, 1);
            Grid.SetColumn(passwordEntry, 0);
            passwordEntry.SetBinding(Entry.TextProperty, "Password");
            passwordEntry.Style = FindStyle("ValodationEntryStyle");
            // The entry reads its validation rules from a manager object taken from the binding
            // context, not from this page.
            passwordEntry.SetBinding(ValidationEntry.ValidationManagerProperty, "PasswordValidationManager");
            grid.Children.Add(passwordEntry);

            var saveButton = new Button
            {
                Text = Translate("ParentProfileUpdateSave")
            };
            Grid.SetRow(saveButton, 1);
            Grid.SetColumn(saveButton, 1);
            saveButton.Style = FindStyle("PositiveButtonStyle");
            saveButton.SetBinding(Button.CommandProperty, "EnableBiometricAuthCommand");
            grid.Children.Add(saveButton);

            return grid;
        }

        private static string Translate(string key)
        {
            // The extension is called with a null service provider, and its result is cast to
            // string.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private Style FindStyle(string key)
        {
            // The page dictionary is checked first, so a page style overrides an application style
            // with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var localValue))
            {
                return (Style)localValue;
            }
            // The cast throws if the found resource is not a Style.
            return (Style)Application.Current.Resources[key];
        }
    }
}
