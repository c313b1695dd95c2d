using System;
using System.Threading.Tasks;
using SelviLia.Framework.Mobile.Native.Resources;
#if OTHER_APP
using SelviLia.Framework.Mobile.UI.Abstractions.Navigation;
#endif
using Parents.SoldeDex.Helpers;
#if OTHER_APP
using Parents.SoldeDex.Helpers.Constants;
#endif
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPlacementView : ContentPage, IEditPlacementPage, IRefreshablePage
    {
#if OTHER_APP
        public EditPlacementView()
        {
            InitializeComponent();
            BindingContext = DependencyService.Get<EditPlacementViewModel>();
        }
#endif


        public void Refresh()
        {
        }

#if OTHER_APP
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The refresh runs off the UI thread so the page is shown without waiting for it; the
            // false passed to the command is its parameter.
            Task.Run(() =>
            {
                if (BindingContext is IRefreshable viewModel)
                {
                    viewModel.RefreshCommand.Execute(false);
                }
            });
        }
#endif

        /// <summary>
        /// Builds the budget grid, with titles in the left column and bound hour values in the
        /// right.
        /// </summary>
        private static object LoadBudgetTemplate()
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

            // Each budget takes the row given by its index, so the three calls must use rows 0 to
            // 2 to match the three row definitions.
            AddBudgetRow(grid, 0, "VacationBudgetShort", "SelectedGroup.VacationBudget");
            AddBudgetRow(grid, 1, "AbsenceBudgetShort", "SelectedGroup.AbsenceBudget");
            AddBudgetRow(grid, 2, "FlexBudgetShort", "SelectedGroup.FlexBudget");

            return grid;
        }

        private static void AddBudgetRow(Grid grid, int row, string titleKey, string budgetPath)
        {
            var title = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = Translate(titleKey) },
                        new Span { Text = ":" }
                    }
                }
            };
            Grid.SetRow(title, row);
            Grid.SetColumn(title, 0);
            grid.Children.Add(title);

            // Values are left-aligned in the second column so the hour figures line up under each
            // other.
            var value = new Label { HorizontalOptions = LayoutOptions.Start };
            // The translated "Hrs" text is the binding's format string, so it must hold a
            // placeholder such as {0} for the budget value to appear.
            value.SetBinding(Label.TextProperty, new Binding(budgetPath, stringFormat: Translate("Hrs")));
            Grid.SetRow(value, row);
            Grid.SetColumn(value, 1);
            grid.Children.Add(value);
        }

        private static string Translate(string key)
        {
            // ProvideValue is called with a null service provider, so the translation must not
            // depend on anything from a XAML context.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
