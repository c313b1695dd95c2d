/*
 * Drives the app from launch through log-in and log-out on a fresh RunningApp per test. Each test
 * types and taps through the screens and waits for rendered text. It then checks what the session
 * kept in NannyService and SettingsManager, the server Store, and the ThemeColor resource before
 * and after the server's theme applies.
 */
using System.Linq;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Managers;
using SelviLia.Framework.Extensibility;
using Xamarin.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The jobs of the start: each test launches the app on a fresh device against its own server
    /// and works through the screens as a person would.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// Reads the resource again on each use, so a check after log-in sees the colour the server
        /// supplied.
        /// </summary>
        private static Color ThemeColor => (Color)Xamarin.Forms.Application.Current.Resources["ThemeColor"];

        /// <summary>
        /// Resolved from the default container on each use, so it is the instance of the running
        /// app.
        /// </summary>
        private static NannyService NannyService => ServiceContainerManager.Default.Resolve<NannyService>();

        [Fact]
        public void Start_ShowsTheSoldeDexLogInScreen()
        {
            using var app = new RunningApp(TestData.Json);

            var screen = app.WaitFor("Button: Log in");

            Assert.Contains("<E-mail>", screen);
            Assert.Contains("<Password>", screen);
            // Before log-in the theme holds its built-in colour.
            Assert.Equal(Color.FromRgb(0, 163, 218), ThemeColor);
        }

        [Fact]
        public void LogIn_WithOneOrganisation_ShowsHomeWithTheChildrenInTheServerTheme()
        {
            using var app = new RunningApp(TestData.Json);

            app.LogIn("anna@example.org", "secret1");

            var screen = app.WaitFor("Hello, Anna");
            Assert.Contains("Lotte", screen);
            // After log-in the colour has changed to the one from the server data.
            Assert.Equal(Color.FromRgb(32, 120, 200), ThemeColor);
        }

        [Fact]
        public void LogIn_WithEmptyFields_ShowsTheValidationTextAndSendsNothing()
        {
            using var app = new RunningApp(TestData.Json);

            // Two empty fields stop at the e-mail check; filling only the address then stops at
            // the required password.
            app.LogIn(string.Empty, string.Empty);
            app.WaitFor("Enter a valid e-mail address.");

            app.LogIn("anna@example.org", string.Empty);
            app.WaitFor("This field is required.");

            // No user name means no session was started by either attempt.
            Assert.Null(NannyService.UserName);
        }

        [Fact]
        public void LogIn_WithAWrongPassword_ShowsTheError()
        {
            using var app = new RunningApp(TestData.Json);

            app.LogIn("anna@example.org", "wrong");

            app.WaitFor("Wrong e-mail or password.");
            Assert.Null(NannyService.UserName);
        }

        [Fact]
        public void LogIn_WithTwoOrganisations_ConnectsToTheChosenOne()
        {
            using var app = new RunningApp(TestData.Json);

            app.LogIn("chris@example.org", "secret3");
            app.WaitFor("Het Kasteel");
            app.Tap("Het Kasteel");

            var screen = app.WaitFor("Hello, Chris");
            Assert.Contains("Finn", screen);
            // Only the chosen organisation's child is shown, not the child of the other one.
            Assert.DoesNotContain("Noor", screen);
        }

        [Fact]
        public void LogIn_WithoutAgreement_ShowsTheDisclaimerAndAcceptRecordsIt()
        {
            using var app = new RunningApp(TestData.Json);

            app.LogIn("bram@example.org", "secret2");
            app.WaitFor("Button: Accept");
            app.WaitFor("Kasteel terms");
            app.Tap("Button: Accept");

            app.WaitFor("Hello, Bram");
            // Accepting records disclaimer 2 for the parent with profile id 12 in the server
            // store.
            Assert.Contains(2, app.Store.Parents.Single(p => p.Profile.Id == 12).AgreedDisclaimers);
        }

        [Fact]
        public void LogOut_ReturnsToTheLogInScreenAndResetsTheSession()
        {
            using var app = new RunningApp(TestData.Json);
            app.WaitFor("Button: Log in");
            // Ticks the log-in screen's check box, after which the address is kept in the
            // settings.
            app.Tap("CheckBox");
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            Assert.Equal("anna@example.org", SettingsManager.UserEmail);

            app.Tap("Toolbar: Log out");
            app.WaitFor("Do you want to log out?");
            app.Tap("Button: OK");

            app.WaitFor("Button: Log in");
            Assert.Null(NannyService.UserName);
            // Logging out clears both the session's user name and the kept address.
            Assert.Null(SettingsManager.UserEmail);
        }
    }
}
