/*
 * Builds the address section of the child profile page in code: a left-padded stack holding a
 * separator and five label/value rows bound to the child's street, house number, addition, zipcode
 * and city. Each row's label is translated from a key, and its visibility comes from the same
 * bound value passed through the "NullToBool" converter. Styles and converters are looked up first
 * in the resources of the elements in parentValues, then in the application's resources.
 * parentValues should be set before LoadDataTemplate so page-level resources can win over
 * application ones.
 */
using System.Collections.Generic;
using System.Linq;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    public partial class ChildProfileView : ContentPage, Parents.SoldeDex.Interfaces.IEventsClearingPage, Parents.SoldeDex.Interfaces.IRefreshablePage, Parents.SoldeDex.Interfaces.IChildProfilePage
    {
        private sealed partial class AddressTemplate
        {
            /// <summary>
            /// Candidate resource owners, searched in array order; entries that are not
            /// VisualElements are skipped.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            ///  Load data template.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var layout = new StackLayout();
                // Gives the template's root its own name scope, apart from the page's.
                NameScope.SetNameScope(layout, new NameScope());
                layout.Padding = new Thickness(10, 0, 0, 0);

                var separator = new BoxView();
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 2);
                separator.Style = (Style)FindResource("SeparatorBoxViewStyle");
                layout.Children.Add(separator);

                layout.Children.Add(CreateInfoControl("ContactPersonProfileStreet", "Child.Street"));
                layout.Children.Add(CreateInfoControl("ContactPersonProfileHouseNumber", "Child.HouseNumber"));
                layout.Children.Add(CreateInfoControl("ContactPersonProfileHouseNumberAddition", "Child.HouseNumberAddition"));
                layout.Children.Add(CreateInfoControl("ContactPersonProfileZipcode", "Child.Zipcode"));
                layout.Children.Add(CreateInfoControl("ContactPersonProfileCity", "Child.City"));
                return layout;
            }

            private InfoControl CreateInfoControl(string textKey, string path)
            {
                var control = new InfoControl();
                control.TextLeft = Translate(textKey);
                control.SetBinding(InfoControl.TextRightProperty, new Binding(path));
                // Binds visibility to the same path as the value, so a row shows or hides
                // according to the converter's result for that field.
                control.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: (IValueConverter)FindResource("NullToBool")));
                return control;
            }

            private static string Translate(string key)
            {
                // Calls the extension directly with no service provider, outside XAML parsing.
                return (string)new TranslateExtension { Text = key }.ProvideValue(null);
            }

            private object FindResource(string key)
            {
                // The first element whose Resources holds the key wins.
                if (parentValues != null)
                {
                    foreach (var element in parentValues.OfType<VisualElement>())
                    {
                        if (element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                var appResources = Application.Current?.Resources;
                if (appResources != null && appResources.TryGetValue(key, out var appValue))
                {
                    return appValue;
                }

                // A missing key stops template creation here instead of returning null.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
