/*
 * Builds, in code, a grid showing the selected group's vacation, absence and flex budgets, each as
 * a translated caption beside a bound value. Values bind against the inherited binding context.
 */
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views;

public partial class NewPlacementView : ContentPage, INewPlacementPage, IRefreshablePage
{
    private sealed partial class BudgetTemplate
    {
        internal object LoadDataTemplate()
        {
            // Two star columns split the width evenly, auto rows fit their labels, and the 40-unit
            // left padding indents the block.
            var grid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto } },
                Padding = new Thickness(40, 0, 0, 0)
            };

            // Children.Add takes the column before the row, so captions fill column 0 and values
            // column 1.
            grid.Children.Add(CreateCaption("VacationBudgetShort"), 0, 0);
            grid.Children.Add(CreateValue("SelectedGroup.VacationBudget"), 1, 0);
            grid.Children.Add(CreateCaption("AbsenceBudgetShort"), 0, 1);
            grid.Children.Add(CreateValue("SelectedGroup.AbsenceBudget"), 1, 1);
            grid.Children.Add(CreateCaption("FlexBudgetShort"), 0, 2);
            grid.Children.Add(CreateValue("SelectedGroup.FlexBudget"), 1, 2);

            return grid;
        }

        private static Label CreateCaption(string key)
        {
            return new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = Translate(key) },
                        new Span { Text = ":" }
                    }
                }
            };
        }

        private static Label CreateValue(string path)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start
            };
            // The translated text is the format pattern, so it needs a {0} placeholder for the
            // bound budget to show.
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: Translate("Hrs")));
            return label;
        }

        private static string Translate(string key)
        {
            // Calls the markup extension directly, with no service provider, to get the translated
            // string outside XAML.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
