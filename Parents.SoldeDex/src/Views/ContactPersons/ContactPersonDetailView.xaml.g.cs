namespace Parents.SoldeDex.Views.ContactPersons {
    using System;
    using SelviLia.Framework.Mobile.Native.Resources;
    using Parents.SoldeDex.CustomControls;
    using Xamarin.Forms;

    public partial class ContactPersonDetailView : ContentPage, Parents.SoldeDex.Interfaces.IContactPersonDetail, Parents.SoldeDex.Interfaces.IRefreshablePage {

        private sealed partial class da {

            internal object LoadDataTemplate() {
                var stackLayout = new StackLayout {
                    Padding = new Thickness(10, 0, 0, 0)
                };

                var separator = new BoxView();
                Grid.SetRow(separator, 1);
                Grid.SetColumnSpan(separator, 2);
                separator.Style = (Style)FindResource("SeparatorBoxViewStyle");
                stackLayout.Children.Add(separator);

                stackLayout.Children.Add(CreateInfoControl("ContactPersonProfileStreet", "Street"));
                stackLayout.Children.Add(CreateInfoControl("ContactPersonProfileHouseNumber", "HouseNumber"));
                stackLayout.Children.Add(CreateInfoControl("ContactPersonProfileHouseNumberAddition", "HouseNumberAddition"));
                stackLayout.Children.Add(CreateInfoControl("ContactPersonProfileZipcode", "Zipcode"));
                stackLayout.Children.Add(CreateInfoControl("ContactPersonProfileCity", "City"));

                return stackLayout;
            }

            private InfoControl CreateInfoControl(string labelKey, string path) {
                var infoControl = new InfoControl();
                infoControl.TextLeft = (string)new TranslateExtension { Text = labelKey }.ProvideValue(null);
                infoControl.SetBinding(InfoControl.TextRightProperty, new Binding(path));
                infoControl.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: (IValueConverter)FindResource("NullToBool")));
                return infoControl;
            }

            private object FindResource(string key) {
                if (parentValues != null) {
                    foreach (var parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                throw new InvalidOperationException($"StaticResource not found for key {key}");
            }
        }
    }
}
