/*
 * Registers two page types for two view models, shows the first as the main page and pushes the
 * second. It checks that the host page shows a SecondPage bound to its view model. After Pop the
 * host shows the FirstPage again, the first view model is current and one child page remains.
 */
using SelviLia.Framework.Mobile.UI.Managers;
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Mobile.UI.Views;
using Xamarin.Forms;
using Xunit;

namespace Framework.Tests
{
    public class ViewManagerTests
    {
        public class FirstViewModel : ViewModelBase { }

        public class SecondViewModel : ViewModelBase { }

        public class FirstPage : ContentPage { }

        public class SecondPage : ContentPage { }

        [Fact]
        public void RegisteredViewModelPageIsShownAndPopped()
        {
            HeadlessForms.Init();
            // Gives the manager a fresh Application whose MainPage it sets, since the host check
            // below reads that MainPage.
            Application.Current = new Application();
            var manager = new ViewManager();
            manager.RegisterView<FirstPage, FirstViewModel>();
            manager.RegisterView<SecondPage, SecondViewModel>();
            var first = new FirstViewModel();
            var second = new SecondViewModel();

            manager.SetMainPage(first);
            manager.Push(second);
            var host = Assert.IsType<ViewManagerPage>(Application.Current.MainPage);
            var shown = Assert.IsType<SecondPage>(host.SelectedItem);
            Assert.Same(second, shown.BindingContext);

            Assert.True(manager.Pop());
            Assert.IsType<FirstPage>(host.SelectedItem);
            Assert.Same(first, manager.CurrentViewModel);
            Assert.Single(host.Children);
        }
    }
}
