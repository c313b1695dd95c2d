using System;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Extensions;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Resources;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
#if OTHER_APP
    [XamlCompilation(XamlCompilationOptions.Compile)]
#endif
    public partial class EditSiblingsPlacementView : ContentPage, IEditSiblingsPlacementPage, IRefreshablePage
    {
#if OTHER_APP
        public EditSiblingsPlacementView()
        {
            InitializeComponent();
        }
        IRefreshablePage _parentPage;
        public IRefreshablePage ParentPage
        {
            get => _parentPage;
            set
            {
                _parentPage = value;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only a binding context that implements IRefreshablePage is refreshed; any other
            // context is left as it is.
            if (BindingContext is IRefreshablePage)
            {
                (BindingContext as IRefreshablePage).Refresh();
            }
        }
#endif

        /// <summary>
        /// Every read builds a new DataTemplate, and every view it inflates is a separate grid with
        /// its own labels.
        /// </summary>
        DataTemplate BudgetsTemplate => new DataTemplate(CreateBudgetsView);

        static string Translate(string key)
        {
            // ProvideValue is given a null service provider, so this works only while
            // TranslateExtension ignores that argument.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        static object CreateBudgetsView()
        {
            var grid = new Grid
            {
                Padding = new Thickness(40, 0, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // The value bindings resolve against the inflated view's BindingContext, so that
            // context must expose SelectedGroup.
            AddBudgetRow(grid, 0, "VacationBudgetShort", "SelectedGroup.VacationBudget");
            AddBudgetRow(grid, 1, "AbsenceBudgetShort", "SelectedGroup.AbsenceBudget");
            AddBudgetRow(grid, 2, "FlexBudgetShort", "SelectedGroup.FlexBudget");

            return grid;
        }

        static void AddBudgetRow(Grid grid, int row, string titleKey, string budgetPath)
        {
            var title = new FormattedString();
            title.Spans.Add(new Span { Text = Translate(titleKey) });
            // The colon is a separate span, so translations of the title keys should not include
            // one.
            title.Spans.Add(new Span { Text = ":" });

            var titleLabel = new Label { FormattedText = title };
            grid.Children.Add(titleLabel, 0, row);

            var valueLabel = new Label { HorizontalOptions = LayoutOptions.Start };
            // The translated "Hrs" text is used as the binding's format string, so it must hold a
            // placeholder such as {0} for the budget value to appear.
            valueLabel.SetBinding(Label.TextProperty, new Binding(budgetPath, stringFormat: Translate("Hrs")));
            grid.Children.Add(valueLabel, 1, row);
        }
    }
}
