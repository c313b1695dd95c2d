/*
 * Builds, in code, a control template whose root is a Frame holding two stacked Label glyphs and a
 * ContentPresenter, and whose visual states restyle those glyphs. CreateCheckTemplate assembles
 * the tree, registers the two labels in a name scope on the frame, and attaches a "CheckedStates"
 * group whose setters reach the labels through those names via CreateSetter. The returned object
 * is meant to serve as a template root, so the state names must match those the templated control
 * moves to.
 */
using Common.SoldeDex.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    public partial class DaySchedulePopup : BasePopup
    {
        /// <summary>
        /// Returns a new element tree on each call, so every control using the template gets its
        /// own labels and states.
        /// </summary>
        private static object CreateCheckTemplate()
        {
            var externalCheck = new Label
            {
                StyleId = "ExternalCheck",
                Margin = new Thickness(0),
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var innerCheck = new Label
            {
                StyleId = "InnerCheck",
                Margin = new Thickness(0),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            // With no row or column definitions, all three children share the single cell and
            // overlap, drawn in insertion order: the large ring label, then the small label, then
            // the presented content on top.
            var grid = new Grid
            {
                Padding = new Thickness(0)
            };
            grid.Children.Add(externalCheck);
            grid.Children.Add(innerCheck);
            // Shows the templated parent's own content alongside the glyphs.
            grid.Children.Add(new ContentPresenter());

            var frame = new Frame
            {
                HasShadow = false,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0)
            };

            // Setters locate their TargetName through this scope, so each name registered here
            // must match the StyleId strings used in the setters below.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(frame, nameScope);
            nameScope.RegisterName("ExternalCheck", externalCheck);
            nameScope.RegisterName("InnerCheck", innerCheck);

            // Checked draws the small label solid and the large one outline, both with the themed
            // color, which updates if the resource changes.
            var checkedState = new VisualState { Name = "Checked" };
            checkedState.Setters.Add(CreateSetter("InnerCheck", Label.TextProperty, "\uF111"));
            checkedState.Setters.Add(CreateSetter("InnerCheck", Label.FontFamilyProperty, "FontAwesome6Solid"));
            checkedState.Setters.Add(CreateSetter("InnerCheck", Label.TextColorProperty, new DynamicResource("ButtonBackgroundColor")));
            checkedState.Setters.Add(CreateSetter("ExternalCheck", Label.TextProperty, "\uF111"));
            checkedState.Setters.Add(CreateSetter("ExternalCheck", Label.FontFamilyProperty, "FontAwesome6Regular"));
            checkedState.Setters.Add(CreateSetter("ExternalCheck", Label.TextColorProperty, new DynamicResource("ButtonBackgroundColor")));

            // Unchecked uses the outline font and gray for both labels, so only size separates
            // them.
            var uncheckedState = new VisualState { Name = "Unchecked" };
            uncheckedState.Setters.Add(CreateSetter("InnerCheck", Label.TextProperty, "\uF111"));
            uncheckedState.Setters.Add(CreateSetter("InnerCheck", Label.FontFamilyProperty, "FontAwesome6Regular"));
            uncheckedState.Setters.Add(CreateSetter("InnerCheck", Label.TextColorProperty, Color.Gray));
            uncheckedState.Setters.Add(CreateSetter("ExternalCheck", Label.TextProperty, "\uF111"));
            uncheckedState.Setters.Add(CreateSetter("ExternalCheck", Label.FontFamilyProperty, "FontAwesome6Regular"));
            uncheckedState.Setters.Add(CreateSetter("ExternalCheck", Label.TextColorProperty, Color.Gray));

            var checkedStates = new VisualStateGroup { Name = "CheckedStates" };
            checkedStates.States.Add(checkedState);
            checkedStates.States.Add(uncheckedState);

            var visualStateGroups = new VisualStateGroupList();
            visualStateGroups.Add(checkedStates);
            VisualStateManager.SetVisualStateGroups(frame, visualStateGroups);

            frame.Content = grid;
            return frame;
        }

        /// <summary>
        /// Wraps the three setter fields so each state line above stays one call.
        /// </summary>
        private static Setter CreateSetter(string targetName, BindableProperty property, object value)
        {
            return new Setter
            {
                TargetName = targetName,
                Property = property,
                Value = value
            };
        }
    }
}
