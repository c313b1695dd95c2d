/*
 * Builds the page in code. It binds the page to a new view model, adds delete and save toolbar
 * commands, and lays out a group header, a date row, finance and time expanders, and a comment
 * editor whose text binds two-way to the selected group. The expanders' content is built by
 * template loaders when they are expanded.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;

using SelviLia.Framework.Mobile.Native.Resources;

namespace Parents.SoldeDex.Views
{
    public partial class EditSiblingsPlacementView : ContentPage, IEditSiblingsPlacementPage, IRefreshablePage
    {
        /// <summary>
        /// Expanders are registered and stored in their fields before any layout, so the fields are
        /// set before the arrow triggers bind to them.
        /// </summary>
        private void InitializeComponent()
        {
            string Translate(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);
            object StaticResource(string key) => Application.Current.Resources[key];

            var fontImageSource = new FontImageSource();
            var backButtonBehavior = new BackButtonBehavior();
            var editSiblingsPlacementViewModel = new EditSiblingsPlacementViewModel();
            var menuItem = new ToolbarItem();
            var fontImageSource1 = new FontImageSource();
            var menuItem1 = new ToolbarItem();
            var fontImageSource2 = new FontImageSource();

            var rootGrid = new Grid();
            var groupHeader = new Grid();
            var groupIconLabel = new Label();
            var groupTitleLabel = new Label();
            var groupNameLabel = new Label();
            var groupDetailsLabel = new Label();
            var groupSeparator = new BoxView();

            var scrollView = new ScrollView();
            var contentGrid = new Grid();

            var dateRow = new Grid();
            var dateIconLabel = new Label();
            var dateTitleLabel = new Label();
            var dateValueLabel = new Label();
            var dateArrowLabel = new Label();
            var dateSeparator = new BoxView();

            var financeExpanded = new global::Xamarin.CommunityToolkit.UI.Views.Expander();
            var financeExpanderHeader = new Grid();
            var financeIconLabel = new Label();
            var financeLabel = new Label();
            var financeArrowLabel = new Label();
            var separatorBoxView = new BoxView();
            var financeTemplate = new DataTemplate();

            var timeExpanded = new global::Xamarin.CommunityToolkit.UI.Views.Expander();
            var timeExpanderHeader = new Grid();
            var timeIconLabel = new Label();
            var timeLabel = new Label();
            var timeArrowLabel = new Label();
            var separatorBoxView1 = new BoxView();
            var timeTemplate = new DataTemplate();

            var commentRow = new Grid();
            var commentIconLabel = new Label();
            var shapeView = new global::XFShapeView.ShapeView();
            var editor = new Editor();

            var nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("FinanceExpander", financeExpanded);
            if (financeExpanded.StyleId == null)
                financeExpanded.StyleId = "FinanceExpander";
            nameScope.RegisterName("TimeExpander", timeExpanded);
            if (timeExpanded.StyleId == null)
                timeExpanded.StyleId = "TimeExpander";
            FinanceExpander = financeExpanded;
            TimeExpander = timeExpanded;

            fontImageSource.SetValue(FontImageSource.FontFamilyProperty, "FontAwesome6Solid");
            fontImageSource.SetValue(FontImageSource.GlyphProperty, "\uf060");
            fontImageSource.SetValue(FontImageSource.SizeProperty, 20d);
            backButtonBehavior.SetValue(BackButtonBehavior.IconOverrideProperty, fontImageSource);
            this.SetValue(Shell.BackButtonBehaviorProperty, backButtonBehavior);
            this.SetValue(Shell.NavBarHasShadowProperty, true);
            this.SetValue(Shell.TabBarIsVisibleProperty, true);
            this.BindingContext = editSiblingsPlacementViewModel;

            menuItem.SetBinding(MenuItem.CommandProperty, "RemoveEventCommand");
            menuItem.SetBinding(MenuItem.CommandParameterProperty, "SelectedGroup");
            fontImageSource1.SetValue(FontImageSource.FontFamilyProperty, "FontAwesome6Solid");
            fontImageSource1.SetValue(FontImageSource.GlyphProperty, "\uf1f8");
            fontImageSource1.SetValue(FontImageSource.SizeProperty, 15d);
            menuItem.SetValue(MenuItem.IconImageSourceProperty, fontImageSource1);
            this.ToolbarItems.Add(menuItem);

            menuItem1.SetBinding(MenuItem.CommandProperty, "SaveEditPlacementCommand");
            fontImageSource2.SetValue(FontImageSource.FontFamilyProperty, "FontAwesome6Solid");
            fontImageSource2.SetValue(FontImageSource.GlyphProperty, "\uf00c");
            fontImageSource2.SetValue(FontImageSource.SizeProperty, 15d);
            menuItem1.SetValue(MenuItem.IconImageSourceProperty, fontImageSource2);
            this.ToolbarItems.Add(menuItem1);

            rootGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, *"));
            rootGrid.SetValue(Grid.RowSpacingProperty, 13d);
            rootGrid.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(20d, 40d, 20d, 40d));

            groupHeader.SetValue(Grid.RowProperty, 0);
            groupHeader.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, Auto, 13"));
            groupHeader.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30, Auto, *"));
            groupHeader.SetValue(Grid.ColumnSpacingProperty, 10d);

            groupIconLabel.SetValue(Grid.RowSpanProperty, 2);
            groupIconLabel.SetValue(Grid.ColumnProperty, 0);
            groupIconLabel.SetValue(Label.FontFamilyProperty, "FontAwesome6Solid");
            groupIconLabel.SetValue(Label.FontSizeProperty, 20d);
            groupIconLabel.SetValue(Label.TextProperty, "\uf500");
            groupIconLabel.SetDynamicResource(Label.TextColorProperty, "ButtonBackgroundColor");
            groupIconLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            groupHeader.Children.Add(groupIconLabel);

            groupTitleLabel.SetValue(Grid.RowSpanProperty, 2);
            groupTitleLabel.SetValue(Grid.ColumnProperty, 1);
            groupTitleLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
            groupTitleLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            groupTitleLabel.SetValue(Label.FontSizeProperty, 20d);
            groupTitleLabel.Text = Translate("GroupText");
            groupHeader.Children.Add(groupTitleLabel);

            groupNameLabel.SetValue(Grid.RowProperty, 0);
            groupNameLabel.SetValue(Grid.ColumnProperty, 2);
            groupNameLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            groupNameLabel.SetBinding(Label.TextProperty, "SelectedGroup.GroupName");
            groupNameLabel.Style = (Style)StaticResource("GrayTextStyle");
            groupHeader.Children.Add(groupNameLabel);

            groupDetailsLabel.SetValue(Grid.RowProperty, 1);
            groupDetailsLabel.SetValue(Grid.ColumnProperty, 2);
            groupDetailsLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            groupDetailsLabel.SetBinding(Label.TextProperty, "SelectedGroup.DetailsText");
            groupDetailsLabel.Style = (Style)StaticResource("GrayTextStyle");
            groupHeader.Children.Add(groupDetailsLabel);

            groupSeparator.SetValue(Grid.RowProperty, 2);
            groupSeparator.SetValue(Grid.ColumnProperty, 1);
            groupSeparator.SetValue(Grid.ColumnSpanProperty, 2);
            groupSeparator.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            groupSeparator.SetValue(VisualElement.HeightRequestProperty, 1d);
            groupSeparator.Style = (Style)StaticResource("SeparatorBoxViewStyle");
            groupHeader.Children.Add(groupSeparator);

            rootGrid.Children.Add(groupHeader);

            scrollView.SetValue(Grid.RowProperty, 1);
            scrollView.SetValue(ScrollView.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Never);

            contentGrid.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, Auto, Auto, Auto, Auto"));
            contentGrid.SetValue(Grid.RowSpacingProperty, 13d);

            dateRow.SetValue(Grid.RowProperty, 0);
            dateRow.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, 13"));
            dateRow.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30, Auto, *, Auto"));
            dateRow.SetValue(Grid.ColumnSpacingProperty, 10d);

            dateIconLabel.SetValue(Grid.RowProperty, 0);
            dateIconLabel.SetValue(Grid.ColumnProperty, 0);
            dateIconLabel.SetValue(Label.FontFamilyProperty, "FontAwesome6Regular");
            dateIconLabel.SetValue(Label.FontSizeProperty, 20d);
            dateIconLabel.SetValue(Label.TextProperty, "\uf133");
            dateIconLabel.SetDynamicResource(Label.TextColorProperty, "ButtonBackgroundColor");
            dateIconLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            dateRow.Children.Add(dateIconLabel);

            dateTitleLabel.SetValue(Grid.RowProperty, 0);
            dateTitleLabel.SetValue(Grid.ColumnProperty, 1);
            dateTitleLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
            dateTitleLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            dateTitleLabel.SetValue(Label.FontSizeProperty, 20d);
            dateTitleLabel.Text = Translate("Date");
            dateRow.Children.Add(dateTitleLabel);

            dateValueLabel.SetValue(Grid.RowProperty, 0);
            dateValueLabel.SetValue(Grid.ColumnProperty, 2);
            dateValueLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            dateValueLabel.SetBinding(Label.TextProperty, new Binding("SelectedDate", stringFormat: "{0:MMMM dd, yyyy}"));
            dateValueLabel.Style = (Style)StaticResource("GrayTextStyle");
            dateRow.Children.Add(dateValueLabel);

            dateArrowLabel.SetValue(Grid.RowProperty, 0);
            dateArrowLabel.SetValue(Grid.ColumnProperty, 3);
            dateArrowLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand);
            dateArrowLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
            dateArrowLabel.SetValue(Label.FontFamilyProperty, "FontAwesome6Solid");
            dateArrowLabel.SetValue(Label.TextProperty, "\uf105");
            dateArrowLabel.Style = (Style)StaticResource("GrayTextStyle");
            dateArrowLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            dateArrowLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            dateRow.Children.Add(dateArrowLabel);

            dateSeparator.SetValue(Grid.RowProperty, 1);
            dateSeparator.SetValue(Grid.ColumnProperty, 1);
            dateSeparator.SetValue(Grid.ColumnSpanProperty, 3);
            dateSeparator.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            dateSeparator.SetValue(VisualElement.HeightRequestProperty, 1d);
            dateSeparator.Style = (Style)StaticResource("SeparatorBoxViewStyle");
            dateRow.Children.Add(dateSeparator);

            contentGrid.Children.Add(dateRow);

            financeExpanded.SetValue(Grid.RowProperty, 1);
            financeExpanded.SetValue(global::Xamarin.CommunityToolkit.UI.Views.Expander.AnimationLengthProperty, 0u);

            financeExpanderHeader.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, 13"));
            financeExpanderHeader.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30, *, Auto"));
            financeExpanderHeader.SetValue(Grid.ColumnSpacingProperty, 10d);

            financeIconLabel.SetValue(Grid.RowProperty, 0);
            financeIconLabel.SetValue(Grid.ColumnProperty, 0);
            financeIconLabel.SetValue(Label.FontFamilyProperty, "FontAwesome6Solid");
            financeIconLabel.SetValue(Label.FontSizeProperty, 20d);
            financeIconLabel.SetValue(Label.TextProperty, "\uf153");
            financeIconLabel.SetDynamicResource(Label.TextColorProperty, "ButtonBackgroundColor");
            financeIconLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            financeExpanderHeader.Children.Add(financeIconLabel);

            financeLabel.SetValue(Grid.RowProperty, 0);
            financeLabel.SetValue(Grid.ColumnProperty, 1);
            financeLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
            financeLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            financeLabel.SetValue(Label.FontSizeProperty, 20d);
            financeLabel.Text = Translate("FinanceTitle");
            financeExpanderHeader.Children.Add(financeLabel);

            financeArrowLabel.SetValue(Grid.RowProperty, 0);
            financeArrowLabel.SetValue(Grid.ColumnProperty, 2);
            financeArrowLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            financeArrowLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
            financeArrowLabel.SetValue(Label.FontFamilyProperty, "FontAwesome6Solid");
            financeArrowLabel.SetValue(Label.TextProperty, "\uf107");
            financeArrowLabel.Style = (Style)StaticResource("GrayTextStyle");
            financeArrowLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            financeArrowLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);

            var dataTrigger = new DataTrigger(typeof(Label));
            dataTrigger.Binding = new Binding("IsExpanded", source: financeExpanded);
            dataTrigger.Value = "True";
            dataTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uf106" });
            financeArrowLabel.Triggers.Add(dataTrigger);

            var dataTrigger2 = new DataTrigger(typeof(Label));
            dataTrigger2.Binding = new Binding("IsExpanded", source: financeExpanded);
            dataTrigger2.Value = "False";
            dataTrigger2.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uf107" });
            financeArrowLabel.Triggers.Add(dataTrigger2);

            financeExpanderHeader.Children.Add(financeArrowLabel);

            separatorBoxView.SetValue(Grid.RowProperty, 1);
            separatorBoxView.SetValue(Grid.ColumnProperty, 1);
            separatorBoxView.SetValue(Grid.ColumnSpanProperty, 2);
            separatorBoxView.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            separatorBoxView.SetValue(VisualElement.HeightRequestProperty, 1d);
            separatorBoxView.Style = (Style)StaticResource("SeparatorBoxViewStyle");
            financeExpanderHeader.Children.Add(separatorBoxView);

            financeExpanded.SetValue(global::Xamarin.CommunityToolkit.UI.Views.Expander.HeaderProperty, financeExpanderHeader);

            var financeContentTemplate = new FinanceContentTemplate();
            financeContentTemplate.parentValues = new object[] { financeTemplate, financeExpanded, contentGrid, scrollView, rootGrid, this };
            financeContentTemplate.root = this;
            ((global::Xamarin.Forms.Internals.IDataTemplate)financeTemplate).LoadTemplate = financeContentTemplate.LoadDataTemplate;
            financeExpanded.SetValue(global::Xamarin.CommunityToolkit.UI.Views.Expander.ContentTemplateProperty, financeTemplate);

            contentGrid.Children.Add(financeExpanded);

            timeExpanded.SetValue(Grid.RowProperty, 2);
            timeExpanded.SetValue(global::Xamarin.CommunityToolkit.UI.Views.Expander.AnimationLengthProperty, 0u);

            timeExpanderHeader.SetValue(Grid.RowDefinitionsProperty, new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, 13"));
            timeExpanderHeader.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30, *, Auto"));
            timeExpanderHeader.SetValue(Grid.ColumnSpacingProperty, 10d);

            timeIconLabel.SetValue(Grid.RowProperty, 0);
            timeIconLabel.SetValue(Grid.ColumnProperty, 0);
            timeIconLabel.SetValue(Label.FontFamilyProperty, "FontAwesome6Regular");
            timeIconLabel.SetValue(Label.FontSizeProperty, 20d);
            timeIconLabel.SetValue(Label.TextProperty, "\uf017");
            timeIconLabel.SetDynamicResource(Label.TextColorProperty, "ButtonBackgroundColor");
            timeIconLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            timeExpanderHeader.Children.Add(timeIconLabel);

            timeLabel.SetValue(Grid.RowProperty, 0);
            timeLabel.SetValue(Grid.ColumnProperty, 1);
            timeLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.StartAndExpand);
            timeLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            timeLabel.SetValue(Label.FontSizeProperty, 20d);
            timeLabel.Text = Translate("SheduleStatusTime");
            timeExpanderHeader.Children.Add(timeLabel);

            timeArrowLabel.SetValue(Grid.RowProperty, 0);
            timeArrowLabel.SetValue(Grid.ColumnProperty, 2);
            timeArrowLabel.SetValue(View.HorizontalOptionsProperty, LayoutOptions.EndAndExpand);
            timeArrowLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
            timeArrowLabel.SetValue(Label.FontFamilyProperty, "FontAwesome6Solid");
            timeArrowLabel.SetValue(Label.TextProperty, "\uf107");
            timeArrowLabel.Style = (Style)StaticResource("GrayTextStyle");
            timeArrowLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            timeArrowLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);

            var dataTrigger3 = new DataTrigger(typeof(Label));
            dataTrigger3.Binding = new Binding("IsExpanded", source: timeExpanded);
            dataTrigger3.Value = "True";
            dataTrigger3.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uf106" });
            timeArrowLabel.Triggers.Add(dataTrigger3);

            var dataTrigger4 = new DataTrigger(typeof(Label));
            dataTrigger4.Binding = new Binding("IsExpanded", source: timeExpanded);
            dataTrigger4.Value = "False";
            dataTrigger4.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uf107" });
            timeArrowLabel.Triggers.Add(dataTrigger4);

            timeExpanderHeader.Children.Add(timeArrowLabel);

            separatorBoxView1.SetValue(Grid.RowProperty, 1);
            separatorBoxView1.SetValue(Grid.ColumnProperty, 1);
            separatorBoxView1.SetValue(Grid.ColumnSpanProperty, 2);
            separatorBoxView1.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
            separatorBoxView1.SetValue(VisualElement.HeightRequestProperty, 1d);
            separatorBoxView1.Style = (Style)StaticResource("SeparatorBoxViewStyle");
            timeExpanderHeader.Children.Add(separatorBoxView1);

            timeExpanded.SetValue(global::Xamarin.CommunityToolkit.UI.Views.Expander.HeaderProperty, timeExpanderHeader);

            var timeContentTemplate = new TimeContentTemplate();
            timeContentTemplate.parentValues = new object[] { timeTemplate, timeExpanded, contentGrid, scrollView, rootGrid, this };
            timeContentTemplate.root = this;
            ((global::Xamarin.Forms.Internals.IDataTemplate)timeTemplate).LoadTemplate = timeContentTemplate.LoadDataTemplate;
            timeExpanded.SetValue(global::Xamarin.CommunityToolkit.UI.Views.Expander.ContentTemplateProperty, timeTemplate);

            contentGrid.Children.Add(timeExpanded);

            commentRow.SetValue(Grid.RowProperty, 3);
            commentRow.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30, *"));
            commentRow.SetValue(Grid.ColumnSpacingProperty, 10d);

            commentIconLabel.SetValue(Grid.ColumnProperty, 0);
            commentIconLabel.SetValue(Label.FontFamilyProperty, "FontAwesome6Regular");
            commentIconLabel.SetValue(Label.FontSizeProperty, 20d);
            commentIconLabel.SetValue(Label.TextProperty, "\uf075");
            commentIconLabel.SetDynamicResource(Label.TextColorProperty, "ButtonBackgroundColor");
            commentIconLabel.SetValue(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand);
            commentRow.Children.Add(commentIconLabel);

            shapeView.SetValue(Grid.ColumnProperty, 1);
            shapeView.SetValue(global::XFShapeView.ShapeView.CornerRadiusProperty, 5f);
            shapeView.SetValue(global::XFShapeView.ShapeView.BorderWidthProperty, 1f);
            shapeView.SetValue(global::XFShapeView.ShapeView.BorderColorProperty, (Color)StaticResource("BorderColor"));
            shapeView.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);

            editor.SetValue(View.MarginProperty, new Thickness(3d));
            editor.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            editor.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            editor.SetValue(VisualElement.HeightRequestProperty, 100d);
            editor.Placeholder = Translate("Comment");
            editor.SetBinding(Editor.TextProperty, new Binding("SelectedGroup.Comment", BindingMode.TwoWay));

            shapeView.SetValue(ContentView.ContentProperty, editor);
            commentRow.Children.Add(shapeView);

            contentGrid.Children.Add(commentRow);

            scrollView.Content = contentGrid;

            rootGrid.Children.Add(scrollView);

            this.SetValue(ContentPage.ContentProperty, rootGrid);
        }

        private Xamarin.CommunityToolkit.UI.Views.Expander FinanceExpander;
        private Xamarin.CommunityToolkit.UI.Views.Expander TimeExpander;

        /// <summary>
        /// Loads the finance expander's content, the budgets of the event.
        /// </summary>
        private class FinanceContentTemplate
        {
            /// <summary>
            /// Holds the template, its expander and the enclosing layouts up to the page, innermost
            /// first.
            /// </summary>
            internal object[] parentValues;
            internal EditSiblingsPlacementView root;

            internal object LoadDataTemplate()
            {
                return CreateBudgetsView();
            }
        }

        /// <summary>
        /// Loads the time expander's content, the event's morning and afternoon times.
        /// </summary>
        private class TimeContentTemplate
        {
            internal object[] parentValues;
            internal EditSiblingsPlacementView root;

            internal object LoadDataTemplate()
            {
                // Hands the build to the page's own LoadDataTemplate.
                return root.LoadDataTemplate();
            }
        }
    }
}
