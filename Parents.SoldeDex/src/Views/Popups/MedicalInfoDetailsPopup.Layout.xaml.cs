/*
 * Builds this popup's layout in code: a card anchored to the bottom that slides in and out from
 * the bottom, with three notes editors, two checkboxes, a status grid and Cancel/Save buttons.
 * Inputs bind to MedicalInfo paths on the popup itself, and titles come from Translate and shared
 * application resources.
 */
namespace Parents.SoldeDex.Views.Popups
{
	using CustomControls;
	using SelviLia.Framework.Mobile.Native.Resources;
	using Common.SoldeDex.Controls;
	using Common.SoldeDex.Abstractions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using XFShapeView;
    using Xamarin.Forms.PancakeView;
    using Rg.Plugins.Popup.Animations;
    using Rg.Plugins.Popup.Enums;

	public partial class MedicalInfoDetailsPopup : BasePopup
	{
		private MedicalInfoDetailsPopup Popup;

		private void InitializeComponent()
		{
			Popup = this;
			HasKeyboardOffset = false;
			Animation = new MoveAnimation
			{
				PositionIn = MoveAnimationOptions.Bottom,
				PositionOut = MoveAnimationOptions.Bottom
			};

			var layout = new StackLayout();

			layout.Children.Add(new Label
			{
				Text = Translate("MedicalInfo"),
				Style = GetResource<Style>("DarkGrayTextStyle"),
				HorizontalOptions = LayoutOptions.Center,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				FontAttributes = FontAttributes.Bold
			});

			var notesGrid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star }
				},
				HeightRequest = 370d
			};
			notesGrid.Children.Add(new Label { Text = Translate("GeneralMedicalInfo") }, 0, 0);
			notesGrid.Children.Add(CreateNotesEditor("MedicalInfo.GeneralMedicalInfo"), 0, 1);
			notesGrid.Children.Add(new Label { Text = Translate("AllergiesNotes") }, 0, 2);
			notesGrid.Children.Add(CreateNotesEditor("MedicalInfo.AllergiesNotes"), 0, 3);
			notesGrid.Children.Add(new Label { Text = Translate("InjectionsNotes") }, 0, 4);
			notesGrid.Children.Add(CreateNotesEditor("MedicalInfo.InjectionsNotes"), 0, 5);
			layout.Children.Add(notesGrid);

			layout.Children.Add(CreateCheckBox("IsVaccinationProgram", "MedicalInfo.IsVaccinationProgram"));
			layout.Children.Add(CreateCheckBox("ShowInGroupApp", "MedicalInfo.IsAllowedShare"));

			var statusGrid = new Grid
			{
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto }
				}
			};

			var changedByLabel = CreateInfoLabel("MedicalInfo.ChangedByParent");
			changedByLabel.Text = Translate("ChangedByParent");
			statusGrid.Children.Add(changedByLabel, 0, 0);

			var changedBySpan = new Span();
			changedBySpan.SetBinding(Span.TextProperty, new Binding("MedicalInfo.ChangedByParent", source: this));
			var changedDateSpan = new Span();
			changedDateSpan.SetBinding(Span.TextProperty, new Binding("MedicalInfo.ChangedDate", stringFormat: "{0:dd/MM/yyyy}", source: this));
			var changedFormattedText = new FormattedString();
			changedFormattedText.Spans.Add(changedBySpan);
			changedFormattedText.Spans.Add(new Span { Text = ", " });
			changedFormattedText.Spans.Add(changedDateSpan);

			var changedValueLabel = CreateInfoLabel("MedicalInfo.ChangedByParent");
			changedValueLabel.FormattedText = changedFormattedText;
			statusGrid.Children.Add(changedValueLabel, 1, 0);

			var confirmedLabel = CreateInfoLabel("MedicalInfo.ConfirmedDateString");
			confirmedLabel.Text = Translate("ConfirmedByGroup");
			statusGrid.Children.Add(confirmedLabel, 0, 1);

			var confirmedValueLabel = CreateInfoLabel("MedicalInfo.ConfirmedDateString");
			confirmedValueLabel.SetBinding(Label.TextProperty, new Binding("MedicalInfo.ConfirmedDate", stringFormat: "{0:dd/MM/yyyy}", source: this));
			statusGrid.Children.Add(confirmedValueLabel, 1, 1);

			layout.Children.Add(statusGrid);

			var buttonsGrid = new Grid
			{
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};

			var cancelButton = new Button
			{
				Style = GetResource<Style>("NeutralButtonStyle"),
				Text = Translate("Cancel"),
				Margin = new Thickness(0d, 10d, 0d, 0d)
			};
			cancelButton.Clicked += OnCancelButtonClicked;
			buttonsGrid.Children.Add(cancelButton, 0, 0);

			var saveButton = new Button
			{
				Style = GetResource<Style>("PositiveButtonStyle"),
				Text = Translate("Save"),
				Margin = new Thickness(0d, 10d, 0d, 0d)
			};
			saveButton.Clicked += OnSaveButtonClicked;
			buttonsGrid.Children.Add(saveButton, 1, 0);

			layout.Children.Add(buttonsGrid);

			Content = new PancakeView
			{
				BackgroundColor = GetResource<Color>("PopupBackgroundColor"),
				CornerRadius = new CornerRadius(20d, 20d, 0d, 0d),
				VerticalOptions = LayoutOptions.End,
				Padding = new Thickness(20d),
				Content = layout
			};
		}

		private ShapeView CreateNotesEditor(string path)
		{
			var editor = new Editor
			{
				AutoSize = EditorAutoSizeOption.TextChanges
			};
			// Sets no binding mode here, while the checkboxes ask for TwoWay explicitly.
			editor.SetBinding(Editor.TextProperty, new Binding(path, source: this));
			editor.Style = GetResource<Style>("EditorStyle");

			return new ShapeView
			{
				CornerRadius = 5f,
				BorderColor = GetResource<Color>("BorderColor"),
				ShapeType = ShapeType.Box,
				BorderWidth = 1f,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Content = editor
			};
		}

		private CheckBoxWithText CreateCheckBox(string textKey, string path)
		{
			var checkBox = new CheckBoxWithText
			{
				Text = Translate(textKey),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Margin = new Thickness(0d, 20d, 0d, 0d)
			};
			checkBox.SetBinding(CheckBoxWithText.IsCheckedProperty, new Binding(path, BindingMode.TwoWay, source: this));
			checkBox.Style = GetResource<Style>("CheckBoxStyle");
			return checkBox;
		}

		private Label CreateInfoLabel(string visibilityPath)
		{
			var label = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = GetResource<Color>("TextColorGray")
			};
			// Each status label is shown or hidden by running its visibility path through
			// ObjectToBoolConverter, so a value label can show a date while a different path
			// decides its visibility.
			label.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath, converter: GetResource<IValueConverter>("ObjectToBoolConverter"), source: this));
			return label;
		}

		private static string Translate(string key)
		{
			return (string)new TranslateExtension { Text = key }.ProvideValue(null);
		}

		private static T GetResource<T>(string key)
		{
			// A missing key or a value of another type throws instead of returning a default.
			return (T)Application.Current.Resources[key];
		}
	}
}
