using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using XFShapeView;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace Parents.SoldeDex.Views
{
#if OTHER_APP
    [XamlFilePath("Views/EditPlacementView.xaml")]
#endif
    public partial class EditPlacementView : ContentPage, IEditPlacementPage, IRefreshablePage
	{
#if OTHER_APP
		public EditPlacementView ()
		{
			InitializeComponent ();
		}
#endif

        /// <summary>
        /// Builds the whole page in code. The view model is set as BindingContext before any
        /// binding is added, so the toolbar items, labels and editor all resolve against it.
        /// </summary>
        private void InitializeComponent()
        {
            Shell.SetBackButtonBehavior(this, new BackButtonBehavior
            {
                IconOverride = new FontImageSource { FontFamily = "FontAwesome6Solid", Glyph = "\uF060", Size = 20 }
            });
            Shell.SetNavBarHasShadow(this, true);
            Shell.SetTabBarIsVisible(this, true);
            BindingContext = new EditPlacementViewModel();

            var removeItem = new ToolbarItem
            {
                IconImageSource = new FontImageSource { FontFamily = "FontAwesome6Solid", Glyph = "\uF1F8", Size = 15 }
            };
            removeItem.SetBinding(MenuItem.CommandProperty, "RemoveEventCommand");
            removeItem.SetBinding(MenuItem.CommandParameterProperty, "SelectedGroup");
            ToolbarItems.Add(removeItem);

            var saveItem = new ToolbarItem
            {
                IconImageSource = new FontImageSource { FontFamily = "FontAwesome6Solid", Glyph = "\uF00C", Size = 15 }
            };
            saveItem.SetBinding(MenuItem.CommandProperty, "SaveEditPlacementCommand");
            ToolbarItems.Add(saveItem);

            FinanceExpander = new Expander { StyleId = "FinanceExpander", AnimationLength = 0 };
            TimeExpander = new Expander { StyleId = "TimeExpander", AnimationLength = 0 };

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                },
                RowSpacing = 13,
                Padding = new Thickness(20, 40, 20, 40)
            };

            // Child header
            var childGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(13) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 10
            };
            Grid.SetRow(childGrid, 0);

            var childIcon = CreateIconLabel("FontAwesome6Regular", "\uF11A");
            Grid.SetRowSpan(childIcon, 3);
            childGrid.Children.Add(childIcon);

            var childTitle = CreateTitleLabel("Child");
            Grid.SetRowSpan(childTitle, 2);
            childGrid.Children.Add(childTitle);

            childGrid.Children.Add(CreateGrayLabel(0, "Child.FirstName"));
            childGrid.Children.Add(CreateGrayLabel(1, "SelectedGroup.GroupName"));
            childGrid.Children.Add(CreateGrayLabel(2, "SelectedGroup.DetailsText"));

            var childPhoto = new CachedImage
            {
                LoadingPlaceholder = "default_user",
                WidthRequest = 40,
                HeightRequest = 40,
                Transformations = { new RoundedTransformation { Radius = 140 } }
            };
            Grid.SetRowSpan(childPhoto, 2);
            Grid.SetColumn(childPhoto, 3);
            childPhoto.SetBinding(CachedImage.SourceProperty, "Child.Photo");
            childGrid.Children.Add(childPhoto);

            childGrid.Children.Add(CreateSeparator(3, 3));
            rootGrid.Children.Add(childGrid);

            var scrollView = new ScrollView { VerticalScrollBarVisibility = ScrollBarVisibility.Never };
            Grid.SetRow(scrollView, 1);

            var contentGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 13
            };

            // Date
            var dateGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(13) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 10
            };
            Grid.SetRow(dateGrid, 0);
            dateGrid.Children.Add(CreateIconLabel("FontAwesome6Regular", "\uF133"));
            dateGrid.Children.Add(CreateTitleLabel("Date"));
            dateGrid.Children.Add(CreateGrayLabel(0, "SelectedDate", "{0:MMMM dd, yyyy}"));

            var dateChevron = CreateChevronLabel("\uF105", LayoutOptions.CenterAndExpand);
            Grid.SetColumn(dateChevron, 3);
            dateGrid.Children.Add(dateChevron);

            dateGrid.Children.Add(CreateSeparator(1, 3));
            contentGrid.Children.Add(dateGrid);

            // Finance
            Grid.SetRow(FinanceExpander, 1);
            FinanceExpander.Header = CreateExpanderHeader(FinanceExpander, "FontAwesome6Solid", "\uF153", "FinanceTitle");
            var financeTemplate = new DataTemplate();
            var financeLoader = new FinanceContentTemplate { root = this };
            financeLoader.parentValues = new object[] { financeTemplate, FinanceExpander, contentGrid, scrollView, rootGrid, this };
            ((IDataTemplate)financeTemplate).LoadTemplate = financeLoader.LoadDataTemplate;
            FinanceExpander.ContentTemplate = financeTemplate;
            contentGrid.Children.Add(FinanceExpander);

            // Time
            Grid.SetRow(TimeExpander, 2);
            TimeExpander.Header = CreateExpanderHeader(TimeExpander, "FontAwesome6Regular", "\uF017", "SheduleStatusTime");
            var timeTemplate = new DataTemplate();
            var timeLoader = new TimeContentTemplate { root = this };
            timeLoader.parentValues = new object[] { timeTemplate, TimeExpander, contentGrid, scrollView, rootGrid, this };
            ((IDataTemplate)timeTemplate).LoadTemplate = timeLoader.LoadDataTemplate;
            TimeExpander.ContentTemplate = timeTemplate;
            contentGrid.Children.Add(TimeExpander);

            // Comment
            var commentGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 10
            };
            Grid.SetRow(commentGrid, 3);
            commentGrid.Children.Add(CreateIconLabel("FontAwesome6Regular", "\uF075"));

            var commentEditor = new Editor
            {
                Margin = new Thickness(3),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 100,
                Placeholder = Translate("Comment")
            };
            commentEditor.SetBinding(Editor.TextProperty, "SelectedGroup.Comment", BindingMode.TwoWay);

            var commentBorder = new ShapeView
            {
                CornerRadius = 5f,
                BorderWidth = 1f,
                BorderColor = GetResource<Color>("BorderColor"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = commentEditor
            };
            Grid.SetColumn(commentBorder, 1);
            commentGrid.Children.Add(commentBorder);
            contentGrid.Children.Add(commentGrid);

            scrollView.Content = contentGrid;
            rootGrid.Children.Add(scrollView);

            Content = rootGrid;
        }

        private Grid CreateExpanderHeader(Expander expander, string iconFontFamily, string icon, string titleKey)
        {
            var header = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(13) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 10
            };

            header.Children.Add(CreateIconLabel(iconFontFamily, icon));
            header.Children.Add(CreateTitleLabel(titleKey));

            var chevron = CreateChevronLabel("\uF107", LayoutOptions.EndAndExpand);
            Grid.SetColumn(chevron, 2);
            // Swaps the chevron glyph when the expander opens or closes. The trigger value is the
            // string "True"/"False", so the comparison depends on how the bool converts to text.
            chevron.Triggers.Add(CreateExpandedTrigger(expander, "True", "\uF106"));
            chevron.Triggers.Add(CreateExpandedTrigger(expander, "False", "\uF107"));
            header.Children.Add(chevron);

            header.Children.Add(CreateSeparator(1, 2));
            return header;
        }

        /// <summary>
        /// Compares the expander's IsExpanded with isExpanded and sets the label text to glyph
        /// while they match. The two triggers in the header must cover both states, or the chevron
        /// keeps its last glyph.
        /// </summary>
        private static DataTrigger CreateExpandedTrigger(Expander expander, string isExpanded, string glyph)
        {
            return new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsExpanded", source: expander),
                Value = isExpanded,
                Setters = { new Setter { Property = Label.TextProperty, Value = glyph } }
            };
        }

        private static Label CreateIconLabel(string fontFamily, string glyph)
        {
            var label = new Label
            {
                FontFamily = fontFamily,
                FontSize = 20,
                Text = glyph,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, 0);
            // A dynamic resource, so the icon follows changes to ButtonBackgroundColor at runtime.
            label.SetDynamicResource(Label.TextColorProperty, "ButtonBackgroundColor");
            return label;
        }

        private static Label CreateTitleLabel(string key)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20,
                Text = Translate(key)
            };
            Grid.SetColumn(label, 1);
            return label;
        }

        /// <summary>
        /// Adds a gray value label in column 2 of the given row, bound to path on the view model.
        /// stringFormat is optional; null shows the bound value as it is.
        /// </summary>
        private static Label CreateGrayLabel(int row, string path, string stringFormat = null)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = GetResource<Style>("GrayTextStyle")
            };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 2);
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            return label;
        }

        private static Label CreateChevronLabel(string glyph, LayoutOptions horizontalOptions)
        {
            var label = new Label
            {
                HorizontalOptions = horizontalOptions,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "FontAwesome6Solid",
                Text = glyph,
                Style = GetResource<Style>("GrayTextStyle"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(label, 0);
            return label;
        }

        /// <summary>
        /// Returns a 1-unit line at the bottom of the row. It starts at column 1, so it lines up
        /// under the title and leaves the icon column clear. columnSpan counts from there, so 3
        /// covers columns 1 to 3 of a 4-column grid.
        /// </summary>
        private static BoxView CreateSeparator(int row, int columnSpan)
        {
            var separator = new BoxView
            {
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 1,
                Style = GetResource<Style>("SeparatorBoxViewStyle")
            };
            Grid.SetRow(separator, row);
            Grid.SetColumn(separator, 1);
            Grid.SetColumnSpan(separator, columnSpan);
            return separator;
        }

        /// <summary>
        /// Calls the markup extension directly with a null service provider to get the translated
        /// text for key.
        /// </summary>
#if OTHER_APP
        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
#endif

        private Expander FinanceExpander;
        private Expander TimeExpander;

        /// <summary>
        /// Loads the finance expander's content, the budgets of the event.
        /// </summary>
        private class FinanceContentTemplate
        {
            internal object[] parentValues;
            internal EditPlacementView root;

            internal object LoadDataTemplate()
            {
                return LoadBudgetTemplate();
            }
        }

        /// <summary>
        /// Loads the time expander's content, the event's morning and afternoon times.
        /// </summary>
        private class TimeContentTemplate
        {
            internal object[] parentValues;
            internal EditPlacementView root;

            internal object LoadDataTemplate()
            {
                return root.CreateDayPartTimesTemplate();
            }
        }

        /// <summary>
        /// Throws if key is missing from the application resources, and fails if the stored value
        /// is not a T.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }
    }
}
