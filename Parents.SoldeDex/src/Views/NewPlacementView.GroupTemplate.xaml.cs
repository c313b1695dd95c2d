/*
 * Builds the data template for placement groups: each item becomes an ExpandedPancakeRadioButton
 * bound to a NewPlacementGroupModel, with colors and a converter looked up in page resources
 * first, then in application resources.
 */
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.CustomControls;
using Parents.SoldeDex.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    public partial class NewPlacementView : ContentPage, INewPlacementPage, IRefreshablePage
    {
        private DataTemplate CreatePlacementGroupTemplate()
        {
            // The factory runs once per rendered item, so each button gets its own bindings and
            // its own size-change handler.
            return new DataTemplate(() =>
            {
                var radioButton = new ExpandedPancakeRadioButton();

                radioButton.SetBinding(ExpandedPancakeRadioButton.RadioButtonContentProperty, nameof(NewPlacementGroupModel.GroupName));
                radioButton.SetBinding(ExpandedPancakeRadioButton.RadioButtonValueProperty, nameof(NewPlacementGroupModel.Id));
                radioButton.PancakePositiveBorderColor = (Color)GetStaticResource("ButtonBackgroundColor");
                radioButton.PancakeNegativeBorderColor = (Color)GetStaticResource("TextColorGray");
                radioButton.SetBinding(ExpandedPancakeRadioButton.DetailsTextProperty, nameof(NewPlacementGroupModel.Details));
                // The command binds to the element named "NewPlacement", looked up when the
                // template is created, rather than to the item's model.
                radioButton.SetBinding(
                    ExpandedPancakeRadioButton.RadioButtonCommandProperty,
                    new Binding("RadioButtonCommand", source: FindByName("NewPlacement")));
                // The default expanded state comes from Details, passed through
                // StringToBoolConverter.
                radioButton.SetBinding(
                    ExpandedPancakeRadioButton.IsDefaultExpandedProperty,
                    new Binding(nameof(NewPlacementGroupModel.Details), converter: (IValueConverter)GetStaticResource("StringToBoolConverter")));
                // TwoWay writes a checked change back into the model's IsSelected.
                radioButton.SetBinding(
                    ExpandedPancakeRadioButton.IsCheckedProperty,
                    new Binding(nameof(NewPlacementGroupModel.IsSelected), BindingMode.TwoWay));
                radioButton.ExpanderSizeChanged += GroupExpanderSizeChanged;

                return radioButton;
            });
        }

        private object GetStaticResource(string key)
        {
            // Page resources take precedence; if neither dictionary has the key, the application
            // indexer throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
