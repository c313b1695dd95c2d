/*
 * Builds the contact-person creation page in code, binding every field to a new
 * ContactPersonCreateViewModel and its shared ValidationManager.
 */
using Common.SoldeDex.Controls;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Converters;
using Parents.SoldeDex.CustomControls;
using Parents.SoldeDex.ViewModels.ContactPersons;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.ContactPersons
{
	public partial class ContactPersonCreateView : ContentPage
	{
		/// <summary>
		/// The converter is added to Resources before any CreateMandatoryTitleBinding call, which
		/// looks it up by key.
		/// </summary>
		private void InitializeComponent()
		{
			Shell.SetBackButtonBehavior(this, new BackButtonBehavior
			{
				IconOverride = new FontImageSource
				{
					FontFamily = "FontAwesome6Solid",
					Glyph = "\uF060",
					Size = 20d
				}
			});
			Shell.SetNavBarHasShadow(this, true);
			Shell.SetTabBarIsVisible(this, true);
			BindingContext = new ContactPersonCreateViewModel();
			Resources.Add("LocalMandatoryEntryTitleConverter", new MandatoryEntryTitleConverter());

			var scrollView = new ScrollView { Style = GetStyle("NormalScrollViewStyle") };
			var layout = new StackLayout { Style = GetStyle("ParentLayoutStyle") };

			// Photo with camera badge
			var photoGrid = new Grid
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = 160d,
				HeightRequest = 160d
			};
			photoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			photoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			photoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			photoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var photoFrame = new Frame
			{
				WidthRequest = 120d,
				HeightRequest = 120d,
				CornerRadius = 60f,
				HasShadow = false,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				BackgroundColor = Color.White,
				Padding = new Thickness(2d),
				Margin = new Thickness(0d)
			};
			Grid.SetRowSpan(photoFrame, 2);
			Grid.SetColumnSpan(photoFrame, 2);
			photoFrame.SetValue(ShadowEffect.ColorProperty, Color.Black);
			photoFrame.SetValue(ShadowEffect.RadiusProperty, 3d);

			var circleImage = new CachedImage
			{
				StyleId = "CircleImage",
				LoadingPlaceholder = "default_user",
				WidthRequest = 120d,
				HeightRequest = 120d,
				Aspect = Aspect.AspectFill,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				DownsampleToViewSize = true
			};
			circleImage.SetBinding(CachedImage.SourceProperty, "Photo");
			circleImage.Transformations.Add(new CircleTransformation());
			var photoTap = new TapGestureRecognizer();
			photoTap.SetBinding(TapGestureRecognizer.CommandProperty, "PhotoCommand");
			circleImage.GestureRecognizers.Add(photoTap);
			CircleImage = circleImage;
			photoFrame.Content = circleImage;
			photoGrid.Children.Add(photoFrame);

			var cameraFrame = new Frame
			{
				WidthRequest = 22d,
				HeightRequest = 22d,
				CornerRadius = 11f,
				HasShadow = false,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				BackgroundColor = Color.White,
				Padding = new Thickness(0d)
			};
			Grid.SetRow(cameraFrame, 1);
			Grid.SetColumn(cameraFrame, 1);
			cameraFrame.Content = new Label
			{
				FontSize = 10d,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				FontFamily = "FontAwesome6Solid",
				Text = "\uF030",
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			photoGrid.Children.Add(cameraFrame);
			layout.Children.Add(photoGrid);

			// Initials
			var initialsEntry = new PlaceholderEntry { Placeholder = Translate("ContactPersonProfileInitials") };
			initialsEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 100);
			initialsEntry.SetValue(PlaceholderEntry.IsRequaredProperty, false);
			initialsEntry.SetBinding(PlaceholderEntry.TextProperty, "Initials");
			initialsEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(initialsEntry);

			// First name
			var firstNameEntry = new PlaceholderEntry();
			firstNameEntry.SetBinding(PlaceholderEntry.PlaceholderProperty, CreateMandatoryTitleBinding("ContactPersonProfileFirstName"));
			firstNameEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 100);
			firstNameEntry.SetBinding(PlaceholderEntry.TextProperty, "FirstName");
			firstNameEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(firstNameEntry);

			// Middle name
			var middleNameEntry = new PlaceholderEntry { Placeholder = Translate("ContactPersonProfileMiddleName") };
			middleNameEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 100);
			middleNameEntry.SetValue(PlaceholderEntry.IsRequaredProperty, false);
			middleNameEntry.SetBinding(PlaceholderEntry.TextProperty, "MiddleName");
			middleNameEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(middleNameEntry);

			// Last name
			var lastNameEntry = new PlaceholderEntry();
			lastNameEntry.SetBinding(PlaceholderEntry.PlaceholderProperty, CreateMandatoryTitleBinding("ContactPersonProfileLastName"));
			lastNameEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 100);
			lastNameEntry.SetBinding(PlaceholderEntry.TextProperty, "LastName");
			lastNameEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(lastNameEntry);

			// Gender
			var genderDropdown = new PlaceholderDropdown { Placeholder = Translate("ContactPersonProfileGender") };
			genderDropdown.SetBinding(PlaceholderDropdown.ValidationManagerProperty, "ValidationManager");
			genderDropdown.SetBinding(PlaceholderDropdown.ItemsProperty, "Genders");
			genderDropdown.SetBinding(PlaceholderDropdown.TextProperty, "Gender");
			genderDropdown.SetValue(PlaceholderDropdown.IsRequaredProperty, false);
			layout.Children.Add(genderDropdown);

			// Birthdate
			var birthdateDropdown = new PlaceholderDropdown { Placeholder = Translate("ContactPersonProfileBirthdate") };
			birthdateDropdown.SetValue(PlaceholderDropdown.IsDatePickerProperty, true);
			birthdateDropdown.SetBinding(PlaceholderDropdown.TextProperty, "Birthdate");
			birthdateDropdown.SetBinding(PlaceholderDropdown.ValidationManagerProperty, "ValidationManager");
			birthdateDropdown.SetValue(PlaceholderDropdown.IsRequaredProperty, false);
			layout.Children.Add(birthdateDropdown);

			// Role
			var roleDropdown = new PlaceholderDropdown();
			roleDropdown.SetBinding(PlaceholderDropdown.PlaceholderProperty, CreateMandatoryTitleBinding("ContactPersonProfileRole"));
			roleDropdown.SetBinding(PlaceholderDropdown.ValidationManagerProperty, "ValidationManager");
			roleDropdown.SetBinding(PlaceholderDropdown.ItemsProperty, "Roles");
			roleDropdown.SetBinding(PlaceholderDropdown.TextProperty, "Role");
			layout.Children.Add(roleDropdown);

			// Street
			var streetEntry = new PlaceholderEntry { Placeholder = Translate("ContactPersonProfileStreet") };
			streetEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 100);
			streetEntry.SetValue(PlaceholderEntry.IsRequaredProperty, false);
			streetEntry.SetBinding(PlaceholderEntry.TextProperty, "Street");
			streetEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(streetEntry);

			// House number
			var houseNumberEntry = new PlaceholderEntry { Placeholder = Translate("ContactPersonProfileHouseNumber") };
			houseNumberEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 10);
			houseNumberEntry.SetValue(PlaceholderEntry.IsRequaredProperty, false);
			houseNumberEntry.SetBinding(PlaceholderEntry.TextProperty, "HouseNumber");
			houseNumberEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(houseNumberEntry);

			// House number addition
			var houseNumberAdditionEntry = new PlaceholderEntry { Placeholder = Translate("ContactPersonProfileHouseNumberAddition") };
			houseNumberAdditionEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 10);
			houseNumberAdditionEntry.SetValue(PlaceholderEntry.IsRequaredProperty, false);
			houseNumberAdditionEntry.SetBinding(PlaceholderEntry.TextProperty, "HouseNumberAddition");
			houseNumberAdditionEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(houseNumberAdditionEntry);

			// Zipcode
			var zipcodeEntry = new PlaceholderEntry { Placeholder = Translate("ContactPersonProfileZipcode") };
			zipcodeEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 100);
			zipcodeEntry.SetValue(PlaceholderEntry.IsRequaredProperty, false);
			zipcodeEntry.SetBinding(PlaceholderEntry.TextProperty, "Zipcode");
			zipcodeEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(zipcodeEntry);

			// City with suggestions
			var cityEntry = new AutoCompleteEntry
			{
				Style = GetStyle("DefaultAutoCompleteEntryStyle"),
				Placeholder = Translate("ContactPersonProfileCity")
			};
			cityEntry.SetValue(AutoCompleteEntry.IsRequaredProperty, false);
			cityEntry.SetBinding(AutoCompleteEntry.SuggestionsProperty, "Cities");
			cityEntry.SetBinding(AutoCompleteEntry.TextProperty, "City");
			cityEntry.SetBinding(AutoCompleteEntry.ValidationManagerProperty, "ValidationManager");
			cityEntry.SetValue(AutoCompleteEntry.SuggestionItemTemplateProperty, CreateAutoCompleteEntryCellTemplate());
			layout.Children.Add(cityEntry);

			// Email
			var emailEntry = new PlaceholderEntry { Placeholder = Translate("ContactPersonProfileEmail") };
			emailEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 100);
			emailEntry.SetValue(PlaceholderEntry.IsRequaredProperty, false);
			emailEntry.SetValue(PlaceholderEntry.NeedValidateProperty, true);
			emailEntry.SetValue(PlaceholderEntry.KeyboardProperty, Keyboard.Email);
			emailEntry.SetBinding(PlaceholderEntry.TextProperty, "Email");
			emailEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(emailEntry);

			// Phone
			var phoneEntry = new PlaceholderEntry { Placeholder = Translate("ContactPersonProfilePhone") };
			phoneEntry.SetValue(PlaceholderEntry.MaxLengthProperty, 20);
			phoneEntry.SetValue(PlaceholderEntry.IsRequaredProperty, false);
			phoneEntry.SetValue(PlaceholderEntry.KeyboardProperty, Keyboard.Telephone);
			phoneEntry.SetBinding(PlaceholderEntry.TextProperty, "Phone");
			phoneEntry.SetBinding(PlaceholderEntry.ValidationManagerProperty, "ValidationManager");
			phoneEntry.SetValue(PlaceholderEntry.UsePhoneMaskProperty, true);
			layout.Children.Add(phoneEntry);

			// Status
			var statusDropdown = new PlaceholderDropdown { Placeholder = Translate("ContactPersonProfileStatus") };
			statusDropdown.SetValue(PlaceholderDropdown.IsRequaredProperty, false);
			statusDropdown.SetBinding(PlaceholderDropdown.ItemsProperty, "Statuses");
			statusDropdown.SetBinding(PlaceholderDropdown.TextProperty, "Status");
			statusDropdown.SetBinding(PlaceholderDropdown.ValidationManagerProperty, "ValidationManager");
			layout.Children.Add(statusDropdown);

			// Emergency contact
			var emergencyCheckBox = new CheckBoxWithText();
			emergencyCheckBox.SetBinding(CheckBoxWithText.IsCheckedProperty, "IsEmergencyContact");
			emergencyCheckBox.Text = Translate("EmergencyCP");
			emergencyCheckBox.HorizontalOptions = LayoutOptions.StartAndExpand;
			emergencyCheckBox.Margin = new Thickness(0d, 20d, 0d, 0d);
			emergencyCheckBox.Style = GetStyle("CheckBoxStyle");
			layout.Children.Add(emergencyCheckBox);

			// May bring and collect the children
			var canTakeCheckBox = new CheckBoxWithText();
			canTakeCheckBox.SetBinding(CheckBoxWithText.IsCheckedProperty, "CanTakeBringChildren");
			canTakeCheckBox.Text = Translate("ContactPersonProfileCanTake");
			canTakeCheckBox.HorizontalOptions = LayoutOptions.StartAndExpand;
			canTakeCheckBox.Margin = new Thickness(0d, 20d, 0d, 0d);
			canTakeCheckBox.Style = GetStyle("CheckBoxStyle");
			layout.Children.Add(canTakeCheckBox);

			// Save
			var saveButton = new Button
			{
				Text = Translate("ContactPersonProfileSave"),
				Style = GetStyle("PositiveButtonStyle")
			};
			saveButton.SetBinding(Button.CommandProperty, "SaveCommand");
			saveButton.Margin = new Thickness(0d, 20d, 0d, 0d);
			layout.Children.Add(saveButton);

			scrollView.Content = layout;
			Content = scrollView;
		}

		private Binding CreateMandatoryTitleBinding(string key)
		{
			// Path "." binds to the translated text itself, so the converter receives that string
			// as its value.
			return new Binding(".", converter: (IValueConverter)Resources["LocalMandatoryEntryTitleConverter"], source: Translate(key));
		}

		private static string Translate(string key)
		{
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}

		private static Style GetStyle(string key)
		{
			return (Style)Application.Current.Resources[key];
		}
	}
}
