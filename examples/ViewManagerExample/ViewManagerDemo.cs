/*
 * Runs ViewManager through a fixed script and prints the shown page after each step. The
 * constructor replaces the global Application and service container, registers the manager, maps
 * each view model type to a page type and installs the menu as master view. Run then sets the home
 * page, pushes and pops a note, a carousel and tabs, switches to master-detail and selects a menu
 * entry. Describe turns nested pages into one line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Mobile.UI.ViewModels.Carousel;
using SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail;
using SelviLia.Framework.Mobile.UI.Views;
using SelviLia.Framework.Mobile.UI.Views.Carousel;
using Xamarin.Forms;

namespace ViewManagerExample
{
    /// <summary>
    /// Registers a page for each view model, then pushes and pops through the ViewManager,
    /// printing the page shown after each step.
    /// </summary>
    public class ViewManagerDemo
    {
        private readonly TextWriter _output;

        public ViewManagerDemo(TextWriter output)
        {
            _output = output;
            // Both globals are replaced, so each new demo drops the app and registrations of any
            // earlier one.
            Application.Current = new Application();
            ServiceContainerManager.Default = new ServiceContainer();
            // TabsPage resolves ViewManager from this container, so pushing tabs needs this
            // registration.
            ServiceContainerManager.Default.Register(Manager);

            Manager.RegisterView<TitledPage, HomeViewModel>();
            Manager.RegisterView<TitledPage, NoteViewModel>();
            Manager.RegisterView<TitledPage, DetailViewModel>();
            Manager.RegisterView<CustomCarouselPage, CarouselViewModel>();
            Manager.RegisterView<TabsPage, TabsViewModel>();
            Menu = new MenuViewModel(new List<DetailViewModel> { new DetailViewModel("Inbox", "Inbox"), new DetailViewModel("Sent", "Sent") });
            Manager.RegisterMasterView<MenuPage, MenuViewModel>(Menu);
        }

        public ViewManager Manager { get; } = new ViewManager();
        public HomeViewModel Home { get; } = new HomeViewModel();
        public MenuViewModel Menu { get; }

        /// <summary>
        /// Expects MainPage to be a ViewManagerPage and reads its selected item as the page on
        /// screen.
        /// </summary>
        public Page Shown => (Page)((ViewManagerPage)Application.Current.MainPage).SelectedItem;

        public void Run()
        {
            Manager.SetMainPage(Home);
            Print("main page");
            Manager.Push(new NoteViewModel("Note"));
            Print("push note");
            Manager.Pop();
            Print("pop");

            Manager.Push(new CarouselViewModel("Photos", new[] { new NoteViewModel("Photo 1"), new NoteViewModel("Photo 2"), new NoteViewModel("Photo 3") }, 1));
            Print("push carousel");
            Manager.Pop();
            Print("pop");

            Manager.Push(new TabsViewModel(new NoteViewModel("Today"), new NoteViewModel("Week")));
            Print("push tabs");
            Manager.Pop();
            Print("pop");

            Manager.SetMasterDetailView();
            Print("master-detail");
            Menu.SelectedDetailViewModel = Menu.DetailViewModels[1];
            Print("menu: Sent");
            Manager.Pop();
            Print("pop");
        }

        public static string Describe(Page page)
        {
            switch (page)
            {
                case MasterDetailPage masterDetail:
                    // Recurses into the master and detail pages and lists the menu titles of the
                    // master's MasterViewModel.
                    return $"master-detail [menu {Describe(masterDetail.Master)}: {string.Join(", ", ((MasterViewModel)masterDetail.Master.BindingContext).DetailViewModels.Select(d => d.MenuTitle))}] detail {Describe(masterDetail.Detail)}";
                case CarouselPage carousel:
                    // The position is one-based: with three children and the second current,
                    // IndexOf gives 1 and this prints "carousel 2/3: " followed by that page.
                    return $"carousel {carousel.Children.IndexOf(carousel.CurrentPage) + 1}/{carousel.Children.Count}: {Describe(carousel.CurrentPage)}";
                case TabbedPage tabbed:
                    // Brackets the current tab, e.g. "tabs [Today] | Week" when the first tab is
                    // current.
                    return "tabs " + string.Join(" | ", tabbed.Children.Select(c => c == tabbed.CurrentPage ? $"[{c.Title}]" : c.Title));
                default:
                    // A null page prints as ''.
                    return $"'{page?.Title}'";
            }
        }

        private void Print(string step)
        {
            // Pads the step name to 15 characters so the arrows line up.
            _output.WriteLine($"{step,-15} -> {Describe(Shown)}");
        }
    }
}
