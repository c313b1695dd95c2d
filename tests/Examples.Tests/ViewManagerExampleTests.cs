/*
 * Drives the view manager demo from its home page into the master-detail view. It checks that
 * master and detail are bound to the menu and its first detail view model, that choosing another
 * detail rebinds the detail and the title, and that popping returns to home.
 */
using SelviLia.Framework.Mobile.UI.Views.MasterDetail;
using ViewManagerExample;
using Xamarin.Forms;
using Xunit;

namespace Examples.Tests
{
    public class ViewManagerExampleTests
    {
        [Fact]
        public void MasterDetailShowsTheMenuSelectionAndPopsBackToHome()
        {
            Forms.Init(Android.App.Application.Context, null);
            var demo = new ViewManagerDemo(System.IO.TextWriter.Null);
            demo.Manager.SetMainPage(demo.Home);

            demo.Manager.SetMasterDetailView();
            var page = Assert.IsType<CustomMasterPage>(demo.Shown);
            Assert.Same(demo.Menu, page.Master.BindingContext);
            Assert.Same(demo.Menu.DetailViewModels[0], page.Detail.BindingContext);

            demo.Menu.SelectedDetailViewModel = demo.Menu.DetailViewModels[1];
            Assert.Same(demo.Menu.DetailViewModels[1], page.Detail.BindingContext);
            Assert.Equal("Sent", page.Title);

            Assert.True(demo.Manager.Pop());
            Assert.Same(demo.Home, demo.Shown.BindingContext);
        }
    }
}
