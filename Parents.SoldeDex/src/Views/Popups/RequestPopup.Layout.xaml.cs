using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.SoldeDex.Abstractions;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Communication.Extensions;
using Parents.SoldeDex.Communication.Helpers;
using Parents.SoldeDex.CustomControls;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
// Code from another app that matches nothing here stays out of the build (see README).
#if OTHER_APP
using Common.SoldeDex.Settings;
using SelviLia.Framework.Mobile.Native.Threading;
using Parents.SoldeDex.Communication.JsonModels.Request;
using Parents.SoldeDex.Data;
using Parents.SoldeDex.ViewModels.Abstractions;
using Parents.SoldeDex.Views.Smart;
#endif

namespace Parents.SoldeDex.Views.Popups
{
	public partial class RequestPopup : BasePopup
	{
		/// <summary>
		/// Bottom-sliding popup that shows the chosen group and sends, resends or withdraws a
		/// placement request; every network path ends by closing the popup.
		/// </summary>
		public RequestPopup()
		{
			InitializeComponent ();
		}

		private void InitializeComponent()
		{
			HasKeyboardOffset = false;
			Animation = new MoveAnimation
			{
				PositionIn = MoveAnimationOptions.Bottom,
				PositionOut = MoveAnimationOptions.Bottom
			};

			var grid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = 100 },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
				ColumnSpacing = 16,
				VerticalOptions = LayoutOptions.Center
			};

			var titleLabel = new Label
			{
				Style = (Style)Resource("DarkGrayTextStyle"),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Margin = new Thickness(5, 5, 5, 5),
				FontSize = 20
			};
			titleLabel.SetBinding(Label.TextProperty, new Binding("Title", source: this));
			AddToGrid(grid, titleLabel, 0, 0, 2);

			var groupNameLabel = new Label
			{
				Style = (Style)Resource("DarkGrayTextStyle"),
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			groupNameLabel.SetBinding(Label.TextProperty, new Binding("GroupName", source: this));
			AddToGrid(grid, groupNameLabel, 1, 0, 2);

			var groupInfoLabel = new Label
			{
				Style = (Style)Resource("DarkGrayTextStyle"),
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			groupInfoLabel.SetBinding(Label.TextProperty, new Binding("GroupInfo", source: this));
			AddToGrid(grid, groupInfoLabel, 2, 0, 2);

			var budgetLabel = new Label
			{
				Style = (Style)Resource("GreenTextStyle"),
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			budgetLabel.SetBinding(Label.TextProperty, new Binding("BudgetString", source: this));
			AddToGrid(grid, budgetLabel, 3, 0, 2);

			var commentLabel = new Label
			{
				Text = Translate("Comment"),
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				Style = (Style)Resource("DarkGrayTextStyle")
			};
			AddToGrid(grid, commentLabel, 4, 0, 2);

			var commentEditor = new Editor
			{
				Margin = new Thickness(0),
				AutoSize = EditorAutoSizeOption.TextChanges
			};
			commentEditor.SetBinding(Editor.TextProperty, new Binding("Comment", source: this));

			var commentFrame = new Frame
			{
				CornerRadius = 8,
				Padding = new Thickness(0),
				BorderColor = (Color)Resource("BorderColor"),
				HasShadow = false,
				Content = commentEditor
			};
			AddToGrid(grid, commentFrame, 5, 0, 2);

			AddToGrid(grid, CreateTimePicker("From", "FromTime"), 6, 0, 2);
			AddToGrid(grid, CreateTimePicker("To", "ToTime"), 7, 0, 2);

			var invalidTimeLabel = new Label
			{
				Text = Translate("InvalidTimeRange"),
				TextColor = (Color)Resource("TextColorRed")
			};
			invalidTimeLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("IsValidTime", converter: (IValueConverter)Resource("RevertBoolConverter"), source: this));
			AddToGrid(grid, invalidTimeLabel, 8, 0, 2);

			var cancelButton = new Button
			{
				Text = Translate("Cancel"),
				Style = (Style)Resource("NeutralButtonStyle"),
				Margin = new Thickness(0, 10, 0, 0)
			};
			cancelButton.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("IsRemoveButtonShown", converter: (IValueConverter)Resource("SheduleStatusToBoolConverter"),
					converterParameter: "false", source: this));
			cancelButton.Clicked += OnCancelButtonClicked;
			AddToGrid(grid, cancelButton, 9, 0, 1);

			var removeButton = new Button
			{
				Text = Translate("Remove"),
				Style = (Style)Resource("NeutralButtonStyle"),
				Margin = new Thickness(0, 10, 0, 0)
			};
			removeButton.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("IsRemoveButtonShown", converter: (IValueConverter)Resource("SheduleStatusToBoolConverter"),
					converterParameter: "true", source: this));
			removeButton.Clicked += OnRemovePlacementRequestClicked;
			AddToGrid(grid, removeButton, 9, 0, 1);

			var okButton = new Button
			{
				Text = Translate("Ok"),
				Style = (Style)Resource("PositiveButtonStyle"),
				Margin = new Thickness(0, 10, 0, 0)
			};
			okButton.Clicked += OnRequestClicked;
			okButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsValidTime", source: this));
			AddToGrid(grid, okButton, 9, 1, 1);

			Content = new Xamarin.Forms.PancakeView.PancakeView
			{
				BackgroundColor = (Color)Resource("PopupBackgroundColor"),
				CornerRadius = 20,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 0, 0),
				HeightRequest = 510,
				Padding = new Thickness(20),
				Content = grid
			};
		}

		/// <summary>
		/// Both pickers bind to a nullable time and share the IsValidTime triggers, so the border
		/// turns red on either picker whenever the range is invalid.
		/// </summary>
		private PlaceholderTimePicker CreateTimePicker(string placeholderKey, string timePath)
		{
			var picker = new PlaceholderTimePicker
			{
				HeightRequest = 70,
				Placeholder = Translate(placeholderKey)
			};
			picker.SetBinding(PlaceholderTimePicker.NullableTimeProperty, new Binding(timePath, source: this));
			picker.Triggers.Add(CreateValidTimeTrigger("True", "BorderColor"));
			picker.Triggers.Add(CreateValidTimeTrigger("False", "TextColorRed"));
			return picker;
		}

		/// <summary>
		/// Value is compared as the string "True" or "False", matching how the bool IsValidTime is
		/// converted for the trigger.
		/// </summary>
		private DataTrigger CreateValidTimeTrigger(string value, string colorKey)
		{
			var trigger = new DataTrigger(typeof(PlaceholderTimePicker))
			{
				Binding = new Binding("IsValidTime", source: this),
				Value = value
			};
			trigger.Setters.Add(new Setter
			{
				Property = PlaceholderTimePicker.BorderColorProperty,
				Value = Resource(colorKey)
			});
			return trigger;
		}

		private static void AddToGrid(Grid grid, View view, int row, int column, int columnSpan)
		{
			Grid.SetRow(view, row);
			Grid.SetColumn(view, column);
			Grid.SetColumnSpan(view, columnSpan);
			grid.Children.Add(view);
		}

		private static object Resource(string key)
		{
			return Application.Current.Resources[key];
		}

		private static string Translate(string key)
		{
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}
#if OTHER_APP

		protected override void OnAppearingAnimationBegin()
		{
			base.OnAppearingAnimationBegin();
			// Copies the selected nanny's groups before sorting so DataStorage.Groups can be
			// cleared and refilled without touching the source list.
			var listGroupData = new List<GroupData>((ObservableList<GroupData>)GroupsPage.SelectedNanny.GroupsList);
			var sortList = Sorter.SortByDayOfWeekName(listGroupData);
			DataStorage.Groups.Clear();
			foreach (var groupData in sortList)
			{
				DataStorage.Groups.Add(groupData);
			}
		}

		protected override void OnAppearingAnimation()
		{
			((BaseViewModel)BindingContext).IsRemoveButtonShown = false;
			// The last GroupsPage on the stack supplies the group index the view model reloads
			// from; with no such page the view model is not updated.
			var serviceRequestsPage = Navigation.NavigationStack.FindLast(x => x.GetType() == typeof(GroupsPage));
			if (serviceRequestsPage is GroupsPage page)
			{
				((BaseViewModel)BindingContext).UpdateAsync(page.GroupIndex);
			}
		}

		/// <summary>
		/// RequestRequired sends a new request carrying the schedule's comment and check-in/out
		/// times; any other state resends by placement request id only.
		/// </summary>
		private async void OnRequestClicked(object sender, EventArgs e)
		{
			UserDialogs.ShowLoading(CommonStrings.LoadingData);

			var groupInfo = ((BaseViewModel)BindingContext).Group as GroupsViewModel;
			var groupData = groupInfo?.GroupData;
			
			if (((BaseViewModel)BindingContext).State == RequestState.RequestRequired)
			{
				RequestStateModel model = new RequestStateModel
				{
					ServiceRequestId = groupData?.BabysitterServiceRequestId,
					SenderId = SettingsManager.ParentId,
					Comment = groupInfo?.SelectedSchedule?.ServicePlacementRequest?.Comment,
					CheckInTime = groupInfo?.SelectedSchedule?.ServicePlacementRequest?.CheckInTime,						
					CheckOutTime = groupInfo?.SelectedSchedule?.ServicePlacementRequest?.CheckOutTime
				};

				var response = await RequestsTransferHelper.SendServiceRequestState(model);

				// Only a null payload with MobileApiError or Fail shows the error dialog; other
				// combinations fall through and the popup closes.
				switch (response)
				{
					case (HttpResponseState.MobileApiError, null):
					case (HttpResponseState.Fail, null):
					{
						await ShowErrorAsync();
						if (retryRequested)
						{
							retryRequested = false;
							OnRequestClicked(sender, e);
							return;
						}
						break;
					}
					case (HttpResponseState.Success, RequestResponse result):
					{
						break;
					}
				}
				// The loading overlay is hidden and the popup closed even after a declined retry,
				// since ShowErrorAsync has already run to completion by then.
				UserDialogs.HideLoading();
				await Disappear();
			}
			else
			{
				RequestStateModel model = new RequestStateModel
				{
					ServiceRequestId = groupData?.ServicePlacementRequestId,
					SenderId = SettingsManager.ParentId
				};

				var response = await RequestsTransferHelper.SendRetryRequestState(model);

				switch (response)
				{
					case (HttpResponseState.MobileApiError, null):
					case (HttpResponseState.Fail, null):
					{
						await ShowErrorAsync();
						if (retryRequested)
						{
							retryRequested = false;
							OnRequestClicked(sender, e);
							return;
						}
						break;
					}
					case (HttpResponseState.Success, RequestResponse result):
					{
						break;
					}
				}
				UserDialogs.HideLoading();
				await Disappear();

			}
		}

		/// <summary>
		/// Withdraws the placement request; a failure offers the same retry dialog, whose retry
		/// path repeats the removal.
		/// </summary>
		private async void OnRemovePlacementRequestClicked(object sender, EventArgs e)
		{
			UserDialogs.ShowLoading(CommonStrings.LoadingData);
			var groupData = ((BaseViewModel)BindingContext).Group as GroupsViewModel;
			
			RequestStateModel model = new RequestStateModel
			{
				ServiceRequestId = groupData?.GroupData?.ServicePlacementRequestId,
				SenderId = SettingsManager.ParentId
			};

			var response = await RequestsTransferHelper.RemoveServicePlacementRequest(model);

			switch (response)
			{
				case (HttpResponseState.MobileApiError, null):
				case (HttpResponseState.Fail, null):
				{
					await ShowErrorAsync();
					if (retryRequested)
					{
						retryRequested = false;
						OnRemovePlacementRequestClicked(sender, e);
						return;
					}
					break;
				}
				case (HttpResponseState.Success, RequestResponse result):
				{
					break;
				}
			}
			UserDialogs.HideLoading();
			await Disappear();
			
		}

		private bool retryRequested;

		private async Task ShowErrorAsync()
		{
			var neutral = Application.Current.Resources["NeutralButtonStyle"] as Style;
			var result = await Popup.YesNoAsync(AppStrings.ErrorMessage, AppStrings.CommonError, AppStrings.ErrorButton, AppStrings.CancelButton,
				true, false, neutral, neutral);
			switch (result)
			{
				case false:
				{
					// Declining the retry pops the modal page from the main thread.
					BeginInvokeOnMainThread(async () => await Navigation.PopModalAsync());
					break;
				}
				case true:
				{
					// Retry is left to the caller, which repeats its own operation.
					retryRequested = true;
					break;
				}
			}
		}

		/// <summary>
		/// Public so it can also be wired from outside; closing is marshalled to the main thread.
		/// </summary>
		public void OnCancelButtonClicked(object sender, EventArgs eventArgs)
		{
			BeginInvokeOnMainThread(async () => await Disappear());
		}
#endif
	}
}
