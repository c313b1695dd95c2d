#if OTHER_APP
using Parents.SoldeDex.Common.Helpers;
#endif
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.CustomControls;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using SelviLia.Framework.Mobile.Native.Resources;
using Xamarin.CommunityToolkit.Extensions;
using DLToolkit.Forms.Controls;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using static DLToolkit.Forms.Controls.FlowListView;

namespace Parents.SoldeDex.Views
{
	public partial class EditPlacementView : ContentPage, IEditPlacementPage, IRefreshablePage
	{
#if OTHER_APP
		#region Lifecycle Methods
		/// <summary>
		/// Called when the page appears.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
		}


		/// <summary>
		/// Called when the page disappears.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}
		#endregion
#endif

		#region Templates
		/// <summary>
		/// Creates the view showing the morning and afternoon times of the selected group.
		/// </summary>
		private View CreateDayPartTimesTemplate()
		{
			var layout = new StackLayout
			{
				Padding = new Thickness(0, 13, 0, 0)
			};

			// The last argument is the number of auto-height rows; the morning grid gets 3 and the
			// afternoon grid 4, so the separator row sits at index 3 or 4.
			layout.Children.Add(CreateDayPartTimeGrid("Morning", "SelectedGroup.MorningTime", "SelectedGroup.MorningTimeString", DayPart.Morning, 3));
			layout.Children.Add(CreateDayPartTimeGrid("Afternoon", "SelectedGroup.AfternoonTime", "SelectedGroup.AfternoonTimeString", DayPart.Afternoon, 4));

			return layout;
		}


		/// <summary>
		/// Creates the row showing the time of one part of the day, with a tap to update it and a cross to reset it.
		/// </summary>
		private Grid CreateDayPartTimeGrid(string titleKey, string timePath, string timeStringPath, DayPart dayPart, int autoRowCount)
		{
			var grid = new Grid
			{
				ColumnSpacing = 10,
				VerticalOptions = LayoutOptions.Center
			};
			for (int i = 0; i < autoRowCount; i++)
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// The fixed row after the auto rows holds the separator; it gives the separator its
			// 13-unit height whatever the auto row count.
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(13) });
			// The first column is 30 wide and stays empty; the title, frame and separator all
			// start in column 1 and span two columns.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			// The whole row is hidden whenever the bound time converts to false, so no row shows
			// for a day part without a time.
			grid.SetBinding(IsVisibleProperty, new Binding(timePath, converter: FindResource<IValueConverter>("ObjectToBoolConverter")));

			// The day part is passed as the command parameter so that one UpdateTimeCommand serves
			// both the morning and the afternoon row.
			var updateTimeGesture = new TapGestureRecognizer { CommandParameter = dayPart };
			updateTimeGesture.SetBinding(TapGestureRecognizer.CommandProperty, "UpdateTimeCommand");
			grid.GestureRecognizers.Add(updateTimeGesture);

			var titleLabel = new Label
			{
				FontSize = 12,
				Text = (string)new TranslateExtension { Text = titleKey }.ProvideValue(null)
			};
			Grid.SetRow(titleLabel, 0);
			Grid.SetColumn(titleLabel, 1);
			Grid.SetColumnSpan(titleLabel, 2);
			grid.Children.Add(titleLabel);

			var timeFrame = new PancakeView
			{
				CornerRadius = new CornerRadius(10),
				VerticalOptions = LayoutOptions.Center,
				Border = new Border
				{
					Color = FindResource<Color>("ButtonBackgroundColor"),
					Thickness = 2
				}
			};

			var timeGrid = new Grid
			{
				Padding = new Thickness(10),
				VerticalOptions = LayoutOptions.Center
			};
			timeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			timeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var timeLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = 20
			};
			timeLabel.SetBinding(Label.TextProperty, timeStringPath);
			Grid.SetColumn(timeLabel, 0);
			timeGrid.Children.Add(timeLabel);

			var resetLabel = new Label
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				FontFamily = "FontAwesome6Solid",
				Text = "\uF00D",
				Style = FindResource<Style>("GrayTextStyle"),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			// This tap is on the cross alone, and it passes the same day part to ResetTimeCommand.
			var resetTimeGesture = new TapGestureRecognizer { CommandParameter = dayPart };
			resetTimeGesture.SetBinding(TapGestureRecognizer.CommandProperty, "ResetTimeCommand");
			resetLabel.GestureRecognizers.Add(resetTimeGesture);
			Grid.SetColumn(resetLabel, 1);
			timeGrid.Children.Add(resetLabel);

			timeFrame.Content = timeGrid;
			Grid.SetRow(timeFrame, 1);
			Grid.SetColumn(timeFrame, 1);
			Grid.SetColumnSpan(timeFrame, 2);
			grid.Children.Add(timeFrame);

			var separator = new BoxView
			{
				VerticalOptions = LayoutOptions.End,
				HeightRequest = 1,
				Style = FindResource<Style>("SeparatorBoxViewStyle")
			};
			// Row 2 is one of the auto rows, not the fixed row added last, so the separator sits
			// in an auto row.
			Grid.SetRow(separator, 2);
			Grid.SetColumn(separator, 1);
			Grid.SetColumnSpan(separator, 2);
			grid.Children.Add(separator);

			return grid;
		}


		/// <summary>
		/// Looks up a resource in the page resources first, then in the application resources.
		/// </summary>
		private T FindResource<T>(string key)
		{
			// A page resource wins over an application resource with the same key. A value of the
			// wrong type is skipped and the search goes on.
			if (Resources != null && Resources.TryGetValue(key, out var value) && value is T pageResource)
				return pageResource;

			var applicationResources = Xamarin.Forms.Application.Current?.Resources;
			if (applicationResources != null && applicationResources.TryGetValue(key, out value) && value is T applicationResource)
				return applicationResource;

			// When no resource is found, the result is the default of T, so a style or converter
			// is null and a colour is the default Color.
			return default;
		}
		#endregion
	}
}
