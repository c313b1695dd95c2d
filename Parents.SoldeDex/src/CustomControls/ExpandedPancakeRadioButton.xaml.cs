/*
 * Combines a radio button with an expandable details area whose border color follows the checked
 * state. PancakeColor chooses between two border colors based on IsChecked, and every input to it
 * raises PropertyChanged for PancakeColor so bound views refresh. A change in the radio's checked
 * state runs RadioButtonCommand, and tapping the expander content can check the item but never
 * uncheck it. Size changes inside the expander are re-raised as ExpanderSizeChanged, and
 * IsDefaultExpanded seeds IsExpanded, which is then kept in a plain field.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ExpandedPancakeRadioButton
	{
        public static readonly BindableProperty RadioButtonContentProperty =
            BindableProperty.Create(nameof(RadioButtonContent), typeof(object), typeof(ExpandedPancakeRadioButton));
        public object RadioButtonContent
        {
            get { return GetValue(RadioButtonContentProperty); }
            set
            {
                if(Equals(RadioButtonContent,value)) return;
                SetValue(RadioButtonContentProperty, value);
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty RadioButtonValueProperty =
            BindableProperty.Create(nameof(RadioButtonValue), typeof(object), typeof(ExpandedPancakeRadioButton), null, BindingMode.TwoWay);
        public object RadioButtonValue
        {
            get { return GetValue(RadioButtonValueProperty); }
            set
            {
                if(Equals(RadioButtonValue,value)) return;
                SetValue(RadioButtonValueProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Both border color properties share OnBorderColorValueChanged, because values set through
        /// a binding or style go through SetValue and skip the CLR setter, so the callback is what
        /// keeps PancakeColor in step.
        /// </summary>
        public static readonly BindableProperty PancakePositiveBorderColorProperty =
            BindableProperty.Create(nameof(PancakePositiveBorderColor), typeof(Color), typeof(ExpandedPancakeRadioButton), propertyChanged: OnBorderColorValueChanged);

        private static void OnBorderColorValueChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ((ExpandedPancakeRadioButton) bindable).OnPropertyChanged(nameof(ExpandedPancakeRadioButton.PancakeColor));
        }

        public Color PancakePositiveBorderColor
        {
            get { return (Color)GetValue(PancakePositiveBorderColorProperty); }
            set
            {
                if (PancakePositiveBorderColor == value) return;
                SetValue(PancakePositiveBorderColorProperty, value);
                OnPropertyChanged(nameof(PancakeColor));
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty PancakeNegativeBorderColorProperty =
            BindableProperty.Create(nameof(PancakeNegativeBorderColor), typeof(Color), typeof(ExpandedPancakeRadioButton), propertyChanged: OnBorderColorValueChanged);

        public Color PancakeNegativeBorderColor
        {
            get { return (Color)GetValue(PancakeNegativeBorderColorProperty); }
            set
            {
                if (PancakeNegativeBorderColor == value) return;
                SetValue(PancakeNegativeBorderColorProperty, value);
                OnPropertyChanged(nameof(PancakeColor));
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty DetailsTextProperty =
            BindableProperty.Create(nameof(DetailsText), typeof(string), typeof(ExpandedPancakeRadioButton));

        public string DetailsText
        {
            get { return (string)GetValue(DetailsTextProperty); }
            set
            {
                if(string.Equals(DetailsText,value)) return;
                SetValue(DetailsTextProperty, value);
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Its callback copies each new value into IsExpanded, but later changes to IsExpanded do
        /// not flow back here. Because the default is false and callbacks run only on a change,
        /// assigning false to a new instance leaves IsExpanded untouched.
        /// </summary>
        public static readonly BindableProperty IsDefaultExpandedProperty =
            BindableProperty.Create(nameof(IsDefaultExpanded), typeof(bool), typeof(ExpandedPancakeRadioButton), false, propertyChanged: OnDefaultExpandedValueChanged);

        public bool IsDefaultExpanded
        {
            get { return (bool)GetValue(IsDefaultExpandedProperty); }
            set
            {
                if (IsDefaultExpanded == value) return;
                SetValue(IsDefaultExpandedProperty, value);
                OnPropertyChanged();
            }
        }

        private static void OnDefaultExpandedValueChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
	        ((ExpandedPancakeRadioButton) bindable).IsExpanded = (bool) newvalue;
        }

        /// <summary>
        /// Backing field for IsExpanded; it is not a bindable property, so changes reach listeners
        /// only through OnPropertyChanged in the setter.
        /// </summary>
        private bool _isExpanded;

        /// <summary>
        /// Two-way by default, so a bound source also receives checks the control makes itself,
        /// such as the one in ExpanderContentTapped.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(propertyName: nameof(IsChecked),
            returnType: typeof(bool),
            declaringType: typeof(ExpandedPancakeRadioButton),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnCheckedValueChanged);

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set
            {
                if(IsChecked == value) return;
                SetValue(IsCheckedProperty, value);
                OnPropertyChanged(nameof(this.PancakeColor));
                OnPropertyChanged();
            }
        }

		/// <summary>
		/// Runs on every change of IsChecked, including binding updates that bypass the setter, so
		/// PancakeColor is announced whichever path changed the value.
		/// </summary>
		private static void OnCheckedValueChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			((ExpandedPancakeRadioButton) bindable).OnPropertyChanged(nameof(ExpandedPancakeRadioButton.PancakeColor));
		}

		public static readonly BindableProperty RadioButtonCommandProperty =
			BindableProperty.Create(nameof(RadioButtonCommand), typeof(System.Windows.Input.ICommand), typeof(ImageButton));

		public System.Windows.Input.ICommand RadioButtonCommand
		{
			get
			{
				return (System.Windows.Input.ICommand)GetValue(RadioButtonCommandProperty);
			}
			set
			{
				if(object.Equals(RadioButtonCommand, value)) return;
				SetValue(RadioButtonCommandProperty, value);
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Written directly or by IsDefaultExpanded's callback; the equality guard stops
		/// PropertyChanged from firing when the value is unchanged.
		/// </summary>
		public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (_isExpanded == value) return;
                _isExpanded = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// With IsChecked true, positive Green and negative Gray, this yields Green; once unchecked
        /// it yields Gray. It is computed on each read, so it depends on the notifications raised
        /// by IsChecked and the two color properties.
        /// </summary>
        public Color PancakeColor => IsChecked ? PancakePositiveBorderColor : PancakeNegativeBorderColor;

        public event EventHandler ExpanderSizeChanged;

		public ExpandedPancakeRadioButton()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Lets a parent ask DetailsExpander to recompute its size from outside the control.
		/// </summary>
		public void ForceUpdateSize()
        {
            DetailsExpander.ForceUpdateSize();
        }

        /// <summary>
        /// Only moves from unchecked to checked; tapping an item that is already checked does
        /// nothing, so a tap cannot clear the selection.
        /// </summary>
        private void ExpanderContentTapped(object sender, EventArgs e)
		{
			if (!this.IsChecked)
			{
				IsChecked = !IsChecked;
			}
		}

		private void RadioCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
	        Task.Delay(1000);
            // Runs on both checking and unchecking and passes the inner radio control, not this
            // control, as the command parameter; a null command is skipped.
            RadioButtonCommand?.Execute(sender);
        }

        private void DetailsExpanderSizeChanged(object sender, EventArgs e)
        {
            // Re-raised with this control as sender, so listeners subscribe here instead of to the
            // inner expander.
            ExpanderSizeChanged?.Invoke(this, EventArgs.Empty);
        }
	}
}
