/*
 * A dropdown control that shows a list Picker or a DatePicker under an ExtendedEntry that displays
 * the current choice as text. Each bindable property has a static change callback that pushes the
 * new value into the child views (ExtendedEntry, Picker, DatePicker, Image). Items and
 * SelectedItem drive the Picker, and FindSelectedIndex keeps its index matched to SelectedItem.
 * When the user picks, the handlers write the choice back into SelectedItem and refresh the entry
 * text, so a two-way binding sees it. IsDatePicker switches between the two modes, and a tap with
 * no list items shows a localized alert.
 */
using Parents.SoldeDex.Extensions;
using Parents.SoldeDex.Services;
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ServiceContainer= SelviLia.Framework.Extensibility.ServiceContainerManager;
using ViewManager = SelviLia.Framework.Mobile.UI.Managers.ViewManager;

namespace Parents.SoldeDex.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropdownFromEmployees : CustomAbsoluteLayout
    {
        public DropdownFromEmployees()
        {
            // InitializeComponent creates the named children that every change callback below
            // dereferences, so those callbacks rely on it having run.
            InitializeComponent();
        }
        #region Editor Property 

        public static readonly BindableProperty TextColorProperty =
         BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DropdownFromEmployees), Color.Black, propertyChanged: TextColorPropertyChanged);
        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            // Bindings and styles call SetValue directly and skip this setter, so the equality
            // check here only affects code that assigns the CLR property; the change callback
            // fires either way.
            set
            {
                if (TextColor == value)
                    return;

                SetValue(TextColorProperty, value);
                OnPropertyChanged();
            }
        }

        static void TextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DropdownFromEmployees)bindable;
            if (control != null)
            {
                var newColor = (Color)newValue;
                // Only the entry gets the text color; the pickers are not restyled here.
                control.ExtendedEntry.TextColor = newColor;
            }
        }

        /// <summary>
        /// TwoWay by default, so a value written back by the selection handlers reaches the bound
        /// source without the binding asking for it.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
         BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(DropdownFromEmployees), null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnSelectedItemProperty);
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set
            {
                if (Equals(SelectedItem, value))
                    return;

                SetValue(SelectedItemProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnSelectedItemProperty(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = (DropdownFromEmployees)bindable;
            if (picker.IsDatePicker)
            {
                // In date mode SelectedItem holds a date string, not a DateTime. It is read
                // through ToString; a null value only clears the entry text.
                if (newvalue == null)
                {
                    picker.ExtendedEntry.Text = null;
                    return;
                }
                // ToDateTime parses the stored string, and the entry text is then formatted from
                // DatePicker.Date with ToAppString, not copied from the raw string.
                picker.DatePicker.Date = newvalue.ToString().ToDateTime();
                picker.ExtendedEntry.Text = picker.DatePicker.Date.ToAppString();
                return;
            }
            // In list mode the object goes to the Picker, then FindSelectedIndex sets the index
            // from its position in Items.
            picker.Picker.SelectedItem = newvalue;
            picker.FindSelectedIndex();
        }

        /// <summary>
        /// OneWay: the control never writes a list back to the source.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
        BindableProperty.Create(nameof(Items), typeof(IList), typeof(DropdownFromEmployees), null, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnItemsProperty);
        public IList Items
        {
            get => (IList)GetValue(ItemsProperty);
            set
            {
                if (Equals((Items), value))
                    return;

                SetValue(ItemsProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnItemsProperty(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = (DropdownFromEmployees)bindable;
            var list = newvalue as IList;

            // In date mode a new list is ignored and the Picker keeps its old source.
            if (!picker.IsDatePicker)
            {
                // The index is cleared before the source is swapped, so an index from the old list
                // is not applied to the new one; FindSelectedIndex then finds the current
                // SelectedItem again, e.g. SelectedItem B in a new list [A, B, C] gives index 1.
                picker.Picker.SelectedIndex = -1;
                picker.Picker.ItemsSource = list;
                // A null list gives null != 0, which is true, so the Picker stays visible; only an
                // empty list hides it.
                picker.Picker.IsVisible = list?.Count != 0;
                picker.FindSelectedIndex();
            }
        }

        public static readonly BindableProperty ItemDisplayBindingProperty =
         BindableProperty.Create(nameof(ItemDisplayBinding), typeof(string), typeof(DropdownFromEmployees), string.Empty, defaultBindingMode: BindingMode.OneWay, propertyChanged: ItemDisplayBindingPropertyChanged);
        public string ItemDisplayBinding
        {
            get => (string)GetValue(ItemDisplayBindingProperty);
            set
            {
                if (string.Equals(ItemDisplayBinding, value))
                    return;

                SetValue(ItemDisplayBindingProperty, value);
                OnPropertyChanged();
            }
        }

        static void ItemDisplayBindingPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (DropdownFromEmployees)bindable;
            var newValue = (string)newvalue;
            // A null path is skipped. The default empty string does not run this callback, because
            // a property's default value does not raise a change.
            if (control != null && newValue != null)
            {
                control.Picker.ItemDisplayBinding = new Binding(newValue);
            }
        }

        /// <summary>
        /// The default of -1 is never pushed to the children, because the callback only runs when a
        /// value is set.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty =
        BindableProperty.Create(nameof(BorderRadius), typeof(float), typeof(DropdownFromEmployees), -1f, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnBorderRadiusProperty);
        public float BorderRadius
        {
            get => (float)GetValue(BorderRadiusProperty);
            set
            {
                if (BorderRadius == value)
                    return;

                SetValue(BorderRadiusProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnBorderRadiusProperty(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (DropdownFromEmployees)bindable;
            // The value is turned into text and parsed back as a float. The entry takes a
            // truncated int and the image the float, so 4.7 gives the entry 4 and the image 4.7.
            var newValue = float.Parse(newvalue?.ToString());
            control.ExtendedEntry.BorderRadius = (int)newValue;
            control.Image.BorderRadius = newValue;
        }

        public static readonly BindableProperty BorderWidthProperty =
        BindableProperty.Create(nameof(BorderWidth), typeof(float), typeof(DropdownFromEmployees), 0f, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnBorderWidthProperty);
        public float BorderWidth
        {
            get => (float)GetValue(BorderWidthProperty);
            set
            {
                if (BorderWidth == value)
                    return;

                SetValue(BorderWidthProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnBorderWidthProperty(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (DropdownFromEmployees)bindable;
            // The width is parsed as a float and truncated: 2 gives 2 and 1.5 gives 1.
            var newValue = (int)float.Parse(newvalue?.ToString());
            // The entry and the image always get the same truncated width.
            control.ExtendedEntry.BorderWidth = newValue;
            control.Image.BorderWidth = newValue;
        }

        public static readonly BindableProperty BorderColorProperty =
        BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(DropdownFromEmployees), Color.DimGray, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnBorderNormalColor);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set
            {
                if (BorderColor == value)
                    return;

                SetValue(BorderColorProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnBorderNormalColor(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (DropdownFromEmployees)bindable;
            var newValue = (Color)newvalue;
            // Only the entry gets the normal border color; the image border color is not set here.
            control.ExtendedEntry.BorderColor = newValue;
        }


        public static readonly BindableProperty BorderErrorColorProperty =
        BindableProperty.Create(nameof(BorderErrorColor), typeof(Color), typeof(DropdownFromEmployees), Color.Red, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnBorderErrorColorProperty);
        public Color BorderErrorColor
        {
            get => (Color)GetValue(BorderErrorColorProperty);
            set
            {
                if (BorderErrorColor == value)
                    return;

                SetValue(BorderErrorColorProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnBorderErrorColorProperty(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (DropdownFromEmployees)bindable;
            var newValue = (Color)newvalue;
            // The entry gets this color; nothing here decides when it shows.
            control.ExtendedEntry.BorderErrorColor = newValue;
        }

        public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(DropdownFromEmployees), true, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnIsValidProperty);
        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set
            {
                if (IsValid == value)
                    return;

                SetValue(IsValidProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnIsValidProperty(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DropdownFromEmployees)bindable;
            var newstate = (bool)newValue;
            // Valid is the default (true), and the state is passed on to the entry.
            control.ExtendedEntry.IsValid = newstate;
        }


        public static readonly BindableProperty IsDatePickerProperty =
            BindableProperty.Create(nameof(IsDatePicker), typeof(bool), typeof(DropdownFromEmployees), false,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnIsDatePickerPropertyy);

        public bool IsDatePicker
        {
            get => (bool)GetValue(IsDatePickerProperty);
            set
            {
                if (IsDatePicker == value)
                    return;

                SetValue(IsDatePickerProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnIsDatePickerPropertyy(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (DropdownFromEmployees)bindable;
            var isDatePicker = (bool)newvalue;
            // The two pickers are made visible in turn. Later, in list mode, OnItemsProperty can
            // hide the Picker again when the list is empty.
            control.DatePicker.IsVisible = isDatePicker;
            control.Picker.IsVisible = !isDatePicker;
        }

        /// <summary>
        /// The limits default to DateTime.MaxValue and DateTime.MinValue and only reach the
        /// DatePicker once a value is set.
        /// </summary>
        public static readonly BindableProperty DataPickerMaximumDateProperty =
            BindableProperty.Create(nameof(DataPickerMaximumDate), typeof(DateTime), typeof(DropdownFromEmployees), DateTime.MaxValue,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnDataPickerMaximumDateProperty);

        public DateTime DataPickerMaximumDate
        {
            get => (DateTime)GetValue(DataPickerMaximumDateProperty);
            set
            {
                if (DateTime.Equals(DataPickerMaximumDate, value))
                    return;

                SetValue(DataPickerMaximumDateProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnDataPickerMaximumDateProperty(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as DropdownFromEmployees).DatePicker.MaximumDate = (DateTime)newvalue;
        }

        public static readonly BindableProperty DataPickerMinimumDateProperty =
            BindableProperty.Create(nameof(DataPickerMinimumDate), typeof(DateTime), typeof(DropdownFromEmployees), DateTime.MinValue,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnDataPickerMinimumDateProperty);

        public DateTime DataPickerMinimumDate
        {
            get => (DateTime)GetValue(DataPickerMinimumDateProperty);
            set
            {
                if (DateTime.Equals(DataPickerMinimumDate, value))
                    return;

                SetValue(DataPickerMinimumDateProperty, value);
                OnPropertyChanged();
            }
        }

        static void OnDataPickerMinimumDateProperty(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as DropdownFromEmployees).DatePicker.MinimumDate = (DateTime)newvalue;
        }

        public static readonly BindableProperty DropdownNoItemsTextProperty =
            BindableProperty.Create(nameof(DropdownNoItemsText), typeof(string), typeof(DropdownFromEmployees));

        #endregion

        public string DropdownNoItemsText
        {
            get => (string)GetValue(DropdownNoItemsTextProperty);
            set
            {
                if (string.Equals(DropdownNoItemsText, value))
                    return;

                SetValue(DropdownNoItemsTextProperty, value);
                OnPropertyChanged();
            }
        }

        void DatePicker_OnUnfocused(object sender, FocusEventArgs e)
        {
            // The date is stored as DateTime.ToString text, which OnSelectedItemProperty parses
            // back with ToDateTime. When the string has not changed, no callback runs, so the next
            // line sets the entry text directly.
            SelectedItem = DatePicker.Date.ToString();
            ExtendedEntry.Text = DatePicker.Date.ToAppString();
        }

        private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 (cleared, or reset by OnItemsProperty) does not clear SelectedItem;
            // only the entry text is blanked by UpdateEntryText.
            if (Picker.SelectedIndex != -1)
            {
                SelectedItem = Picker.SelectedItem;
            }
            UpdateEntryText();
        }

        /// <summary>
        /// Linear search using SelectedItem.Equals, so the first equal item wins when there are
        /// duplicates. If nothing matches, the index is left as it was; if either value is null, it
        /// is reset to -1.
        /// </summary>
        void FindSelectedIndex()
        {
            if (SelectedItem != null && Items != null)
            {
                var index = 0;
                foreach (var selectedPickerItem in Items)
                {
                    if (SelectedItem.Equals(selectedPickerItem))
                    {
                        Picker.SelectedIndex = index;
                        break;
                    }

                    index++;
                }
            }
            else
            {
                Picker.SelectedIndex = -1;
            }
        }

        void UpdateEntryText()
        {
            if (Picker.SelectedIndex != -1)
            {
                // Picker.ItemDisplayBinding is only non-null after the ItemDisplayBinding callback
                // has set it to a non-null path, so this branch follows that property.
                if (Picker.ItemDisplayBinding != null)
                {
                    // ItemDisplayBinding is looked up by reflection as a single property name. A
                    // missing property or a null value leaves the text empty. A dotted path that
                    // the Picker's own Binding can follow finds no property here.
                    var property = SelectedItem.GetType().GetRuntimeProperty(ItemDisplayBinding);
                    ExtendedEntry.Text = property?.GetValue(SelectedItem)?.ToString();
                }
                else
                {
                    // With no display binding, the item's own ToString is shown, e.g. the text of
                    // a string item.
                    ExtendedEntry.Text = SelectedItem.ToString();
                }
            }
            else
            {
                // No selection means an empty entry, whatever SelectedItem still holds.
                ExtendedEntry.Text = null;
            }
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            // Picker.Items holds the display strings built from ItemsSource. If there are any, the
            // tap returns at once and the alert is not shown.
            if (Picker.Items.Any())
            {
                return;
            }

            // The alert's title is empty. The message and button text come from the resource keys
            // "DropdownNoItems" and "Ok", and the ViewManager is resolved from the default service
            // container on each tap.
            ServiceContainer.Default.Resolve<ViewManager>().ShowAlert(string.Empty, AppResourcesService.Instance.GetValue("DropdownNoItems"), AppResourcesService.Instance.GetValue("Ok"));
        }
    }
}
