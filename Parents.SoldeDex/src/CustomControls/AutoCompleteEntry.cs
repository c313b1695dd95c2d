/*
 * Combines an Entry, a list of matching suggestions and a red error label in one vertical stack.
 * The entry's text is bound two-way to Text, and each keystroke clears a selection that no longer
 * matches, filters Suggestions again and shows the list. Tapping a row sets SelectedSuggestion,
 * whose change handler writes the item's text into Text and hides the list, with _isSelecting
 * muting the TextChanged this causes. Validate shows the validator's error and SetValid hides it.
 */
using System;
using System.Collections;
using System.Linq;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Validation;
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// An entry that lists the suggestions containing the typed text; tapping one selects it and
    /// puts its text in the entry. Typing again clears the selection.
    /// </summary>
    public class AutoCompleteEntry : ContentView, IValidatableControl
    {
        /// <summary>
        /// Any change of the source list filters it against the current text at once.
        /// </summary>
        public static readonly BindableProperty SuggestionsProperty =
            BindableProperty.Create(nameof(Suggestions), typeof(IEnumerable), typeof(AutoCompleteEntry),
                propertyChanged: (bindable, oldValue, newValue) => ((AutoCompleteEntry)bindable).UpdateSuggestions());

        /// <summary>
        /// Two-way by default so the chosen item flows back to the view model; setting it from code
        /// also fills the entry.
        /// </summary>
        public static readonly BindableProperty SelectedSuggestionProperty =
            BindableProperty.Create(nameof(SelectedSuggestion), typeof(object), typeof(AutoCompleteEntry), defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((AutoCompleteEntry)bindable).OnSelectedSuggestionChanged(newValue));

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoCompleteEntry), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(AutoCompleteEntry));

        /// <summary>
        /// Defaults to true, as NeedValidate does.
        /// </summary>
        public static readonly BindableProperty IsRequaredProperty =
            BindableProperty.Create(nameof(IsRequared), typeof(bool), typeof(AutoCompleteEntry), true);

        public static readonly BindableProperty NeedValidateProperty =
            BindableProperty.Create(nameof(NeedValidate), typeof(bool), typeof(AutoCompleteEntry), true);

        /// <summary>
        /// Setting a template is what makes rows tappable; without one, rows get no tap handler.
        /// </summary>
        public static readonly BindableProperty SuggestionItemTemplateProperty =
            BindableProperty.Create(nameof(SuggestionItemTemplate), typeof(DataTemplate), typeof(AutoCompleteEntry),
                propertyChanged: (bindable, oldValue, newValue) => ((AutoCompleteEntry)bindable).SetItemTemplate((DataTemplate)newValue));

        public static readonly BindableProperty ValidationManagerProperty =
            BindableProperty.Create(nameof(ValidationManager), typeof(ValidationManager), typeof(AutoCompleteEntry), propertyChanged: ValidationManager.OnControlBound);

        private readonly Entry _entry;
        private readonly StackLayout _suggestionsLayout;
        private readonly Label _errorLabel;
        /// <summary>
        /// True only while OnSelectedSuggestionChanged writes Text, so the TextChanged this raises
        /// neither clears the selection nor reopens the list.
        /// </summary>
        private bool _isSelecting;

        public AutoCompleteEntry()
        {
            _entry = new Entry();
            _entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
            // Two-way, so typed text reaches Text, and text set on the control, by a selection
            // too, reaches the entry.
            _entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            _entry.TextChanged += OnEntryTextChanged;

            _suggestionsLayout = new StackLayout { IsVisible = false };
            _errorLabel = new Label { IsVisible = false, FontSize = 12, TextColor = Color.Red };

            Content = new StackLayout { Spacing = 2, Children = { _entry, _suggestionsLayout, _errorLabel } };
        }

        public IEnumerable Suggestions
        {
            get => (IEnumerable)GetValue(SuggestionsProperty);
            set => SetValue(SuggestionsProperty, value);
        }

        public object SelectedSuggestion
        {
            get => GetValue(SelectedSuggestionProperty);
            set => SetValue(SelectedSuggestionProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public bool IsRequared
        {
            get => (bool)GetValue(IsRequaredProperty);
            set => SetValue(IsRequaredProperty, value);
        }

        public bool NeedValidate
        {
            get => (bool)GetValue(NeedValidateProperty);
            set => SetValue(NeedValidateProperty, value);
        }

        public DataTemplate SuggestionItemTemplate
        {
            get => (DataTemplate)GetValue(SuggestionItemTemplateProperty);
            set => SetValue(SuggestionItemTemplateProperty, value);
        }

        public ValidationManager ValidationManager
        {
            get => (ValidationManager)GetValue(ValidationManagerProperty);
            set => SetValue(ValidationManagerProperty, value);
        }

        /// <summary>
        /// The validator's result decides the label: shown with the Error text when invalid, hidden
        /// and emptied when valid.
        /// </summary>
        public bool Validate(ValidationManager validationManager)
        {
            var validator = new AutoCompleteEntryValidator();
            var isValid = validator.Validate(this);
            _errorLabel.Text = isValid ? null : validator.Error;
            _errorLabel.IsVisible = !isValid;
            return isValid;
        }

        /// <summary>
        /// Hides the error without running the validator; the old text stays on the label until the
        /// next Validate.
        /// </summary>
        public void SetValid()
        {
            _errorLabel.IsVisible = false;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_isSelecting)
            {
                return;
            }

            // Kept when the new text still equals the selection's text, e.g. retyping "Emma" after
            // picking Emma; otherwise it is cleared, which also runs OnSelectedSuggestionChanged
            // and hides the list.
            if (SelectedSuggestion != null && SelectedSuggestion.ToString() != e.NewTextValue)
            {
                SelectedSuggestion = null;
            }
            UpdateSuggestions();
            // Comes after the clearing above, because that clearing hid the list.
            _suggestionsLayout.IsVisible = true;
        }

        private void OnSelectedSuggestionChanged(object suggestion)
        {
            _isSelecting = true;
            // A null selection, such as one cleared by typing, leaves the typed text as it is.
            if (suggestion != null)
            {
                Text = suggestion.ToString();
            }
            _suggestionsLayout.IsVisible = false;
            _isSelecting = false;
        }

        private void UpdateSuggestions()
        {
            // Matches by case-insensitive containment in the current culture, so "ma" keeps "Emma"
            // and "Mark". Empty text keeps every non-null item, and null Suggestions gives no
            // items. ToList takes a snapshot, so later changes inside the source list show only at
            // the next filtering.
            var text = Text ?? string.Empty;
            BindableLayout.SetItemsSource(_suggestionsLayout, Suggestions?.Cast<object>()
                .Where(s => s != null && s.ToString().IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .ToList());
        }

        private void SetItemTemplate(DataTemplate template)
        {
            BindableLayout.SetItemTemplate(_suggestionsLayout, template == null ? null : new DataTemplate(() =>
            {
                // The template's content must be a View; it is wrapped in a ContentView so the tap
                // goes on the wrapper, not on the caller's view.
                var row = new ContentView { Content = (View)template.CreateContent() };
                var tap = new TapGestureRecognizer { Command = new Command(item => SelectedSuggestion = item) };
                // Binds to the row's own BindingContext, which BindableLayout sets to the item, so
                // a tap selects that item.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                row.GestureRecognizers.Add(tap);
                return row;
            }));
        }
    }
}
