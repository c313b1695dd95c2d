/*
 * Builds the row template for employees in the day schedule popup. Each row is a two-column grid
 * with a round 40-unit avatar on the left and the employee's full name on the right, both bound to
 * an EmployeeModel. The avatar source passes through a converter looked up by key in resource
 * dictionaries.
 */
using Common.SoldeDex.Abstractions;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Parents.SoldeDex.Communication.Models;
using Xamarin.Forms;


namespace Parents.SoldeDex.Views.Popups
{
    public partial class DaySchedulePopup : BasePopup
    {
        private DataTemplate CreateEmployeeTemplate()
        {
            // The factory runs once per row, so each row gets its own grid and controls.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10d),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var avatar = new CachedImage
                {
                    LoadingPlaceholder = ImageSource.FromFile("default_user"),
                    WidthRequest = 40d,
                    HeightRequest = 40d,
                    DownsampleToViewSize = true
                };
                avatar.Transformations.Add(new CircleTransformation());
                // When the converter key is not found, the converter is null and Avatar is bound
                // without conversion.
                avatar.SetBinding(CachedImage.SourceProperty,
                    new Binding(nameof(EmployeeModel.Avatar),
                        converter: FindConverter("NullPhotoStringToDefaultPhotoStringConverter")));
                Grid.SetColumn(avatar, 0);
                grid.Children.Add(avatar);

                var name = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                name.SetBinding(Label.TextProperty, nameof(EmployeeModel.FullName));
                Grid.SetColumn(name, 1);
                grid.Children.Add(name);

                return grid;
            });
        }

        private IValueConverter FindConverter(string key)
        {
            // The popup's own resources win over the application's. A value under the key that is
            // not an IValueConverter returns null without checking the application's resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;

            return null;
        }
    }
}
