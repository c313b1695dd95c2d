// Stand-in for Xamarin.CommunityToolkit (SideMenuView, SideMenuState, SideMenuPosition, SideMenuAppearanceType): a main view with a menu that slides out beside it.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum SideMenuState
    {
        MainViewShown,
        LeftMenuShown,
        // Other names the app gives the closed state.
        MenuHidden = MainViewShown,
        Collapsed = MainViewShown
    }

    public enum SideMenuPosition
    {
        MainView,
        LeftMenu
    }

    public enum SideMenuAppearanceType
    {
        SlideOut
    }

    /// <summary>
    /// Its children overlap: those whose Position is MainView fill it, those at LeftMenu are the
    /// menu, shown at the left while State is LeftMenuShown. A menu's MenuWidthPercentage (of
    /// this view's width) sets its width; with SlideOut the main view moves right by that width
    /// while the menu is shown. A swipe right shows the menu, a swipe left hides it.
    /// </summary>
    public class SideMenuView : Grid
    {
        public static readonly BindableProperty StateProperty =
            BindableProperty.Create(nameof(State), typeof(SideMenuState), typeof(SideMenuView), SideMenuState.MainViewShown, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((SideMenuView)bindable).UpdateMenu());

        public static readonly BindableProperty PositionProperty =
            BindableProperty.CreateAttached("Position", typeof(SideMenuPosition), typeof(SideMenuView), SideMenuPosition.MainView);

        public static readonly BindableProperty MenuAppearanceTypeProperty =
            BindableProperty.CreateAttached("MenuAppearanceType", typeof(SideMenuAppearanceType), typeof(SideMenuView), SideMenuAppearanceType.SlideOut);

        public static readonly BindableProperty MenuWidthPercentageProperty =
            BindableProperty.CreateAttached("MenuWidthPercentage", typeof(double), typeof(SideMenuView), -1d);

        public SideMenuView()
        {
            GestureRecognizers.Add(new SwipeGestureRecognizer { Direction = SwipeDirection.Right, Command = new Command(() => State = SideMenuState.LeftMenuShown) });
            GestureRecognizers.Add(new SwipeGestureRecognizer { Direction = SwipeDirection.Left, Command = new Command(() => State = SideMenuState.MainViewShown) });
        }

        public SideMenuState State
        {
            get => (SideMenuState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public static SideMenuPosition GetPosition(BindableObject bindable) => (SideMenuPosition)bindable.GetValue(PositionProperty);

        public static SideMenuAppearanceType GetMenuAppearanceType(BindableObject bindable) => (SideMenuAppearanceType)bindable.GetValue(MenuAppearanceTypeProperty);

        public static double GetMenuWidthPercentage(BindableObject bindable) => (double)bindable.GetValue(MenuWidthPercentageProperty);

        protected override void OnAdded(View view)
        {
            base.OnAdded(view);
            UpdateMenu();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            UpdateMenu();
        }

        private void UpdateMenu()
        {
            var isMenuShown = State == SideMenuState.LeftMenuShown;
            var mainViewShift = 0d;
            foreach (var child in Children)
            {
                if (GetPosition(child) != SideMenuPosition.LeftMenu)
                    continue;

                child.HorizontalOptions = LayoutOptions.Start;
                child.IsVisible = isMenuShown;
                var percentage = GetMenuWidthPercentage(child);
                if (percentage > 0 && Width > 0)
                    child.WidthRequest = Width * percentage;
                if (isMenuShown && GetMenuAppearanceType(child) == SideMenuAppearanceType.SlideOut)
                    mainViewShift = child.WidthRequest > 0 ? child.WidthRequest : child.Width;
            }

            foreach (var child in Children)
            {
                if (GetPosition(child) == SideMenuPosition.MainView)
                    child.TranslationX = mainViewShift;
            }
        }
    }
}
