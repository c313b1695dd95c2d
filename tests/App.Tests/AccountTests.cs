/*
 * Drives the account screens end to end. Each test starts a RunningApp on test data, taps and
 * types through the screens as a user would, and waits for the expected text. It then checks what
 * the test server's Store recorded, such as reset mails, reports, parents and passwords. The
 * biometric tests install a fake fingerprint sensor through CrossFingerprint and remove it again
 * in a finally block. That keeps the sensor from reaching other tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Parents.SoldeDex.Communication.Common;
using Parents.SoldeDex.Communication.Models;
using Plugin.Fingerprint;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The account jobs: forgotten password, registration by invitation, a password set from a
    /// link, biometric log-in, about, a problem report and removing the account.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// The test data with Dana, invited to De Regenboog, who has no password yet.
        /// </summary>
        private static readonly string InvitedParent = TestData.Json.Replace(@"""parents"": [", @"""parents"": [
    { ""organization_ids"": [ 1 ], ""agreed_disclaimers"": [ 1 ],
      ""profile"": { ""id"": 14, ""email"": ""dana@example.org"", ""first_name"": ""Dana"", ""last_name"": ""Smit"" } },");

        [Fact]
        public void ForgotPassword_MailsAKnownAddressAndRefusesAnUnknownOrEmptyOne()
        {
            using var app = new RunningApp(TestData.Json);
            app.WaitFor("Forgot password?");
            app.Tap("Forgot password?");
            app.WaitFor("Button: Send");

            // Sending with the address field still empty must stop at the validation text before
            // any address is checked.
            app.Tap("Button: Send");
            app.WaitFor("Enter a valid e-mail address.");

            app.Type("E-mail", "nobody@example.org");
            app.Tap("Button: Send");
            app.WaitFor("No account with this e-mail address");
            // Back dismisses the message about the unknown address so the field can be filled in
            // again.
            RunningApp.Screen.Back();

            app.Type("E-mail", "anna@example.org");
            app.Tap("Button: Send");
            app.WaitFor("An e-mail with instructions has been sent.");
            // Only the known address appears, so the empty and the unknown attempts recorded no
            // reset mail; Assert.Equal compares the two sequences element by element.
            Assert.Equal(new[] { "anna@example.org" }, app.Store.PasswordResetMails);
        }

        [Fact]
        public void About_BeforeLogIn_ShowsTheBrandTextAndOffersRegistration()
        {
            using var app = new RunningApp(TestData.Json);
            app.WaitFor("About the app");
            app.Tap("About the app");

            // WaitFor returns the rendered screen text, which the next assertion searches for the
            // register button that is offered before log-in.
            var screen = app.WaitFor("The parents app of your childcare organisation");
            Assert.Contains("Button: Register", screen);
        }

        [Fact]
        public void About_FromTheMenu_ShowsTheOrganisationsText()
        {
            using var app = new RunningApp(TestData.Json);
            // The about text is set on the first organisation in the server store before log-in,
            // so the app can only show it if it fetches it after logging in.
            app.Store.Organizations[0].About = "De Regenboog cares for children since 1990.";
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");

            app.Tap("Toolbar: About");

            var screen = app.WaitFor("De Regenboog cares for children since 1990.");
            // After log-in the about page has no register button.
            Assert.DoesNotContain("Button: Register", screen);
        }

        [Fact]
        public void Report_WithoutADescriptionIsRefused_ThenReachesTheServerWithTheDeviceAndPhoto()
        {
            // The "N" format gives the Guid as 32 hex digits without dashes, so each run gets its
            // own picture folder.
            var pictures = Path.Combine(Path.GetTempPath(), "app-tests-pictures-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pictures);
            // The bytes decoded from the base64 text are written as screen.png, the only file in
            // the folder.
            File.WriteAllBytes(Path.Combine(pictures, "screen.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            // The variable is set before RunningApp is created, so the app's picture folder points
            // at this directory from the start.
            Environment.SetEnvironmentVariable("PARENTS_PICTURES_DIR", pictures);
            using var app = new RunningApp(TestData.Json);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            app.Tap("Toolbar: Report a problem");
            app.WaitFor("Button: Send");

            // Sending with no description must show the prompt and leave the server's report list
            // empty.
            app.Tap("Button: Send");
            app.WaitFor("Enter description");
            Assert.Empty(app.Store.Reports);

            app.Tap("Link:");
            // The button label comes from the MediaManager constant, so the tap matches whatever
            // text the app shows for choosing from the gallery.
            app.Tap("Button: " + Parents.SoldeDex.Managers.MediaManager.MediaChooseFromGallery);
            // The picked photo shows with its own remove mark.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => RunningApp.Screen.Render().Split("Link:").Length == 3, TimeSpan.FromSeconds(15)));
            app.Type("Editor", "The schedule does not load.");
            app.Tap("Button: Send");
            app.WaitFor("Thank you, your report has been sent.");
            // Assert.Single fails unless exactly one report arrived and returns it; the tuple
            // comparison then checks the description, organisation id 1 and user id 11 at once.
            var report = Assert.Single(app.Store.Reports);
            Assert.Equal(("The schedule does not load.", 1, 11), (report.Report, report.OrganizationId, report.UserId));
            // The one photo's path must point at the loopback address.
            Assert.StartsWith("http://127.0.0.1", Assert.Single(report.Photos).Path);
            // The device fields must equal the Build model and release reported by Android, with
            // the OS name "Android".
            Assert.Equal((Android.OS.Build.Model, "Android", Android.OS.Build.VERSION.Release), (report.DeviceModel, report.OS, report.OSVersion));
        }

        [Fact]
        public void SetPasswordLink_OpensTheFormForTheLinkedAddressAndTheNewPasswordLogsIn()
        {
            // The second argument opens the app through a link whose address is percent-encoded,
            // with %40 for "@"; the form must show it decoded.
            using var app = new RunningApp(InvitedParent, "parents-pririno://open?email=dana%40example.org");
            app.WaitFor("dana@example.org");

            app.Type("Password", "secret4");
            app.Type("Repeat", "secret4");
            app.Tap("Button: Save");
            app.WaitFor("Your password has been set. You can now log in.");
            app.Tap("Button: OK");

            app.LogIn("dana@example.org", "secret4");
            app.WaitFor("Hello, Dana");
        }

        [Fact]
        public void BiometricLogIn_OfferedAfterARememberedLogIn_LogsInWithTheStoredCredentials()
        {
            // The installed sensor approves every request, so the offer and the fingerprint log-in
            // can succeed.
            CrossFingerprint.InstallSensor(request => true);
            try
            {
                using var app = new RunningApp(TestData.Json);
                app.WaitFor("Button: Log in");
                // Ticks the log-in screen's check box before logging in; after the restart the
                // fingerprint button must be offered.
                app.Tap("CheckBox");
                app.LogIn("anna@example.org", "secret1");
                app.WaitFor("Do you want to log in with your fingerprint or face next time?");
                app.Tap("Button: OK");
                app.WaitFor("Hello, Anna");

                // Restart relaunches the app, so the fingerprint button can only come from what
                // was kept from the earlier log-in.
                app.Restart();
                app.WaitFor("Button: Log in with fingerprint");
                // With the sensor removed, tapping the button must show the not-available message
                // instead of logging in.
                CrossFingerprint.InstallSensor(null);
                app.Tap("Button: Log in with fingerprint");
                app.WaitFor("Biometric authentication is not available or is not configured.");
                app.Tap("Button: OK");

                CrossFingerprint.InstallSensor(request => true);
                // A wrong password in the field does not block the fingerprint log-in, which shows
                // it uses the kept credentials and not the field.
                app.Type("Password", "wrong");
                app.Tap("Button: Log in with fingerprint");
                app.WaitFor("Hello, Anna");
            }
            finally
            {
                // Removing the sensor here resets it even when an assertion fails.
                CrossFingerprint.InstallSensor(null);
            }
        }

        [Fact]
        public void Register_LoadsTheInvitationAndLocationsAndSendsTheForm()
        {
            using var app = new RunningApp(TestData.Json);
            // The invitation in the server store supplies the form's e-mail, name, care types and
            // cities.
            app.Store.Invite = new RegisterModel
            {
                Email = "dana@example.org",
                FirstName = "Dana",
                TypeItems = new List<string> { "Day care" },
                CityItems = new List<string> { "Amersfoort", "Utrecht" },
                OrganizationItems = new List<ValueItem>()
            };
            // Adding two locations to the first organisation's care type feeds the location
            // pickers.
            app.Store.Organizations[0].TypesOfCare.Add(new AddChildDataModel
            {
                TypeOfCareName = "Day care",
                Locations = new List<AddChildLocationModel> { new AddChildLocationModel { Name = "Centrum" }, new AddChildLocationModel { Name = "Oost" } }
            });
            app.Tap("About the app");
            app.Tap("Button: Register");
            app.WaitFor("dana@example.org");
            app.Type("Picker Type of care", "Day care");
            app.Type("Picker City", "Utrecht");
            // The organisation choice only appears once a care type and city are picked.
            app.WaitFor("(choose: De Regenboog)");
            app.Type("Picker Organization", "De Regenboog");
            app.Type("Picker Location:", "Oost");
            // After the first location is set to Oost, the test waits for Centrum to be offered
            // for the second choice.
            app.WaitFor("(choose: Centrum)");
            app.Type("Picker Location (second choice)", "Centrum");

            app.Tap("Button: Send");
            app.WaitFor("This field is required.");
            // Phone and child name are still empty, so the form is refused and no parent is
            // created for the address.
            Assert.Null(app.Store.FindParent("dana@example.org"));

            app.Type("Phone", "0612345678");
            app.Type("Child name", "Sara");
            app.Tap("Button: Send");
            app.WaitFor("Your registration has been sent.");
            // The sent form creates the parent, linked to organisation id 1 only.
            Assert.Equal(new[] { 1 }, app.Store.FindParent("dana@example.org").OrganizationIds);
        }

        [Fact]
        public void RemoveAccount_FromTheMenu_LogsOutAndTheAccountNoLongerLogsIn()
        {
            using var app = new RunningApp(TestData.Json);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");

            app.Tap("Toolbar: Remove account");
            app.WaitFor("Do you want to remove your account?");
            app.Tap("Button: OK");
            app.WaitFor("Button: Log in");
            // The parent is gone from the server store, not just logged out.
            Assert.Null(app.Store.FindParent("anna@example.org"));

            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Wrong e-mail or password.");
        }

        [Fact]
        public void SetPassword_AShortOrUnrepeatedPasswordIsNotSent()
        {
            // The https link form must open the same set-password form as the app-scheme link.
            using var app = new RunningApp(InvitedParent, "https://parents-pririno.app.link/set?email=dana%40example.org");
            app.WaitFor("dana@example.org");

            app.Type("Password", "four");
            app.Tap("Button: Save");
            // Four characters are below the six-character minimum.
            app.WaitFor("The password must have at least 6 characters.");

            app.Type("Password", "secret4");
            app.Type("Repeat", "secret5");
            app.Tap("Button: Save");
            app.WaitFor("The passwords do not match.");
            // After both refusals the invited parent still has no password on the server.
            Assert.Null(app.Store.FindParent("dana@example.org").Password);
        }

        [Fact]
        public void BiometricOffer_Declined_IsNotMadeAgainAndLeavesTheFingerprintOff()
        {
            // A sensor is present, so the offer is made after the first log-in.
            CrossFingerprint.InstallSensor(request => true);
            try
            {
                using var app = new RunningApp(TestData.Json);
                app.LogIn("anna@example.org", "secret1");
                app.WaitFor("Do you want to log in with your fingerprint or face next time?");
                app.Tap("Button: Cancel");
                app.WaitFor("Hello, Anna");

                app.Restart();
                var screen = app.WaitFor("Button: Log in");
                // After the restart and the declined offer, the log-in screen shows nothing about
                // the fingerprint.
                Assert.DoesNotContain("fingerprint", screen);
                app.LogIn("anna@example.org", "secret1");
                // Logging in again does not bring the offer back.
                Assert.DoesNotContain("fingerprint", app.WaitFor("Hello, Anna"));
            }
            finally
            {
                CrossFingerprint.InstallSensor(null);
            }
        }
    }
}
