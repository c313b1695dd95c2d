/*
 * Builds the row template for a sibling list in the day schedule popup. Each row is a three-column
 * grid with a circular cached photo, a first-name label and a checkbox, all bound to the row's
 * data item. The photo converter is looked up first in the popup's resources, then in the
 * application's.
 */
using Common.SoldeDex.Abstractions;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
	public partial class DaySchedulePopup : BasePopup
	{
		private DataTemplate CreateSiblingItemTemplate()
		{
			// The factory runs for each row created, so every row gets its own grid and controls.
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					Padding = new Thickness(10),
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto }
					}
				};

				var photo = new CachedImage
				{
					LoadingPlaceholder = "default_user",
					WidthRequest = 40,
					HeightRequest = 40,
					DownsampleToViewSize = true
				};
				photo.Transformations.Add(new CircleTransformation());
				// If no converter is found under this key, GetResource gives null and the binding
				// applies no conversion.
				photo.SetBinding(CachedImage.SourceProperty,
					new Binding("UserPhoto", converter: GetResource("NullPhotoStringToDefaultPhotoStringConverter") as IValueConverter));
				Grid.SetColumn(photo, 0);
				grid.Children.Add(photo);

				var name = new Label
				{
					VerticalOptions = LayoutOptions.CenterAndExpand,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
				};
				name.SetBinding(Label.TextProperty, "FirstName");
				Grid.SetColumn(name, 1);
				grid.Children.Add(name);

				var selected = new CheckBox();
				// A dynamic resource keeps the checkbox colour in step with later changes to that
				// resource entry.
				selected.SetDynamicResource(CheckBox.ColorProperty, "ButtonBackgroundColor");
				selected.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
				Grid.SetColumn(selected, 2);
				grid.Children.Add(selected);

				return grid;
			});
		}

		private object GetResource(string key)
		{
			// An entry in the popup's own resources takes precedence over an application entry
			// with the same key.
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}

			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}

			return null;
		}
	}
}
