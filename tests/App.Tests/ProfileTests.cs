/*
 * UI tests of the parent's own profile: what it shows, turning on fingerprint login, updating
 * fields and photo, changing the password, copying the parent's address to children, and managing
 * contact persons. Each test logs in on the Data fixture and opens My profile through OpenProfile,
 * then taps and types on screen labels and checks the server Store and the rendered screen.
 * PictureOnTheDevice puts one picture where the gallery choice reads from; it must run before the
 * app needs that picture. One test exercises the birth date conversion on the view model alone,
 * without the app.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Parents.SoldeDex.Communication.Models.Extensions;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.ViewModels.Entities;
using Plugin.Fingerprint;
using SelviLia.Framework.Extensibility;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The parent's own profile and what hangs off it: the profile update, the password, the
    /// children's addresses and the contact persons.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>
        /// Contact person flags, gender and relation are strings in this fixture, and the contact
        /// person test compares against string values in the same form.
        /// </summary>
        private const string Data = @"{
  ""organizations"": [ { ""id"": 1, ""name"": ""De Regenboog"", ""city"": ""Utrecht"" } ],
  ""parents"": [
    { ""password"": ""secret1"", ""organization_ids"": [ 1 ], ""agreed_disclaimers"": [ 1 ],
      ""profile"": { ""id"": 11, ""email"": ""anna@example.org"", ""initials"": ""A."", ""first_name"": ""Anna"", ""last_name"": ""Jansen"", ""gender"": 1, ""salutation"": ""Mrs."", ""social_security_number"": ""123456782"",
        ""date_birth"": ""1988-04-12"", ""street"": ""Oudegracht"", ""house_number"": ""12"", ""zipcode"": ""3511 AB"", ""city"": ""Utrecht"",
        ""mobile"": ""0612345678"", ""nationality"": ""Dutch"", ""cities"": [ ""Utrecht"" ], ""nationalities"": [ ""Dutch"" ] } }
  ],
  ""children"": [
    { ""parent_ids"": [ 11 ], ""organization_id"": 1, ""profile"": { ""id"": 101, ""first_name"": ""Lotte"", ""last_name"": ""Jansen"" } },
    { ""parent_ids"": [ 11 ], ""organization_id"": 1, ""profile"": { ""id"": 105, ""first_name"": ""Daan"", ""last_name"": ""Jansen"" } }
  ],
  ""salutations"": [ { ""id"": 1, ""name"": ""Mrs."" } ],
  ""roles"": [ { ""id"": 1, ""name"": ""Grandparent"" }, { ""id"": 2, ""name"": ""Neighbour"" } ],
  ""contact_persons"": [
    { ""id"": 1, ""parent_id"": 11, ""relation_id"": ""1"", ""role_name"": ""Grandparent"", ""first_name"": ""Joke"", ""last_name"": ""Jansen"",
      ""city"": ""Utrecht"", ""phone"": ""0301234567"", ""gender"": ""1"", ""can_bring"": ""1"", ""active"": ""1"", ""is_emergency"": true }
  ]
}";

        private static RunningApp OpenProfile()
        {
            var app = new RunningApp(Data);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            // The first Frame on Home is tapped to open My profile.
            app.Tap("Frame");
            app.WaitFor("== My profile ==");
            return app;
        }

        [Fact]
        public void Profile_ShowsTheParentFromTheServerAndTurnsBiometricLogInOn()
        {
            using var app = OpenProfile();

            var screen = app.WaitFor("Anna Jansen");
            // The stored year-month-day birth date is shown as day-month-year.
            Assert.Contains("12-04-1988", screen);
            // The address line joins street, number and zip code, then two spaces and the city in
            // capitals.
            Assert.Contains("Oudegracht 12 3511 AB  UTRECHT", screen);
            Assert.Contains("Female", screen);
            Assert.Contains("Switch: off", screen);

            app.Tap("Grid: Log in with fingerprint");
            app.WaitFor("Current password");
            // The installed sensor approves every request; the finally resets it to null so later
            // tests do not find it installed.
            CrossFingerprint.InstallSensor(request => true);
            try
            {
                app.Type("Entry", "secret1");
                app.Tap("Button: Save");
                app.WaitFor("Switch: on");
            }
            finally
            {
                CrossFingerprint.InstallSensor(null);
            }
            // Turning fingerprint login on records the logged-in email in the settings.
            Assert.Equal("anna@example.org", SettingsManager.BiometricUserEmail);
        }

        /// <summary>
        /// A device whose pictures folder holds one picture, which the gallery then gives.
        /// </summary>
        private static void PictureOnTheDevice()
        {
            var pictures = Path.Combine(Path.GetTempPath(), "app-tests-pictures-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pictures);
            File.WriteAllBytes(Path.Combine(pictures, "me.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            Environment.SetEnvironmentVariable("PARENTS_PICTURES_DIR", pictures);
        }

        [Fact]
        public void UpdateProfile_SavesTheFieldsAndPhotoOnTheServerAndShowsThem()
        {
            PictureOnTheDevice();
            using var app = OpenProfile();
            app.Tap("Button: Update");
            app.WaitFor("Button: Save");

            app.Tap("CachedImage");
            app.Tap("Button: " + MediaManager.MediaChooseFromGallery);
            app.WaitFor("me.png");
            // The street entry is found by its current text and given the new street.
            app.Type("Oudegracht", "Nieuwegracht");
            app.Type("Date:", "1985-03-04");
            app.Tap("Button: Save");
            app.WaitFor("Your profile has been saved.");
            app.Tap("Button: OK");

            app.WaitFor("Nieuwegracht 12 3511 AB  UTRECHT");
            var profile = app.Store.Parents.Single().Profile;
            Assert.Equal("Nieuwegracht", profile.Street);
            Assert.Equal("1985-03-04", profile.Birthdate);
            // The stored birth date is year-month-day, while the page shows the same date as
            // day-month-year.
            Assert.Contains("04-03-1985", app.WaitFor("== My profile =="));
            Assert.NotNull(profile.UserPhoto);
            // After saving, the parent's photo is a URL on the local test server rather than the
            // picked file.
            Assert.StartsWith("http://127.0.0.1", ServiceContainerManager.Default.Resolve<ParentManager>().ParentProfile.Photo);
        }

        [Fact]
        public void UpdateProfile_WithAWrongPhone_ShowsTheValidationTextAndSendsNothing()
        {
            using var app = OpenProfile();
            app.Tap("Button: Update");
            app.WaitFor("Button: Save");

            app.Type("0612345678", "call me");
            app.Tap("Button: Save");

            app.WaitFor("Enter a valid phone number.");
            // The invalid phone is refused on the device, so the stored mobile keeps its old
            // value.
            Assert.Equal("0612345678", app.Store.Parents.Single().Profile.MobilePhone);
        }

        [Fact]
        public void BirthDate_IsKeptInTheServersFormAndShownInTheAppsForm()
        {
            var parent = new UserEntityViewModel { Birthdate = "04-03-1985" };

            Assert.Equal("04-03-1985", parent.Birthdate);
            // The view model keeps day-month-year, and the update string converts it: 04-03-1985
            // becomes date_birth=1985-03-04.
            Assert.Contains("date_birth=1985-03-04&", parent.Entity.GetParentUpdateString());
        }

        [Fact]
        public void ChangePassword_RefusesAWrongCurrentPasswordOrRepeatAndChangesItOnTheServer()
        {
            using var app = OpenProfile();
            app.Tap("Button: Change password");
            app.WaitFor("<Repeat>");

            // A wrong current password is refused first, while new and repeat still match.
            app.Type("<Old>", "wrong1");
            app.Type("<New>", "secret9");
            app.Type("<Repeat>", "secret9");
            app.Tap("Button: Change password");
            app.WaitFor("The current password is wrong.");
            app.Tap("Button: OK");

            app.Type("<Old>", "secret1");
            // The old password is fixed now and the repeat changed to differ, to reach the match
            // check.
            app.Type("<Repeat>", "secret8");
            app.Tap("Button: Change password");
            app.WaitFor("The passwords do not match.");
            app.Tap("Button: OK");
            // Neither refusal may change the stored password.
            Assert.Equal("secret1", app.Store.Parents.Single().Password);

            // Only the repeat is retyped; the other fields keep their earlier values.
            app.Type("<Repeat>", "secret9");
            app.Tap("Button: Change password");
            app.WaitFor("Your password has been changed.");
            Assert.Equal("secret9", app.Store.Parents.Single().Password);
        }

        [Fact]
        public void ChildrenAddresses_GiveTheChosenChildrenTheParentsAddress()
        {
            using var app = OpenProfile();
            app.Tap("Button: Children's addresses");
            app.WaitFor("== Popup");

            // The one box tapped belongs to the second child, as the assertions expect; the first
            // child must keep no street.
            app.Tap("CheckBox");
            app.Tap("ContentView: Utrecht");
            app.Tap("Button: OK");

            var children = app.Store.Children.ToDictionary(c => c.Profile.FirstName, c => c.Profile);
            // Polls the captured profile for up to five seconds, then asserts whether or not the
            // street arrived.
            SpinWait.SpinUntil(() => children["Daan"].Street != null, 5000);
            Assert.Equal("Oudegracht", children["Daan"].Street);
            Assert.Equal("Utrecht", children["Daan"].City);
            Assert.Null(children["Lotte"].Street);
        }

        [Fact]
        public void ContactPersons_CreateUpdateAndRemoveShowInTheListFromTheServer()
        {
            using var app = OpenProfile();
            app.Tap("Button: Contact persons");
            app.WaitFor("Joke Jansen");

            PictureOnTheDevice();
            app.Tap("Button: +");
            app.WaitFor("Button: Save");
            // Saving the empty form must show the required-field text and leave the one fixture
            // contact person alone.
            app.Tap("Button: Save");
            app.WaitFor("This field is required.");
            Assert.Single(app.Store.ContactPersons);
            app.Tap("CachedImage");
            app.Tap("Button: " + MediaManager.MediaChooseFromGallery);
            app.Type("Picker Gender", "Female");
            app.Type("Picker Status", "Inactive");
            app.Type("<First name *>", "Piet");
            app.Type("<Last name *>", "Smit");
            app.Type("Picker Role *", "Neighbour");
            app.Tap("Button: Save");
            app.WaitFor("Piet Smit");
            var piet = app.Store.ContactPersons.Single(p => p.FirstName == "Piet");
            // Female is stored as gender "1" and Inactive as "0", both as strings.
            Assert.Equal(("Neighbour", "1", "0"), (piet.RoleName, piet.Gender, piet.IsActive));
            Assert.NotNull(piet.Photo);

            app.Tap("Joke Jansen");
            app.WaitFor("Button: Remove");
            app.Tap("Button: Update");
            app.Type("0301234567", "0307654321");
            app.Tap("CachedImage");
            app.Tap("Button: " + MediaManager.MediaTakePhoto);
            // Taking a photo gives a path containing "/IMG_", which the form shows once picked.
            app.WaitFor("/IMG_");
            app.Tap("Button: Save");
            app.WaitFor("The contact person has been saved.");
            app.Tap("Button: OK");
            var details = app.WaitFor("Button: Remove");
            Assert.Contains("0307654321", details);
            Assert.Contains("/IMG_", details); // the new photo
            Assert.Equal("0307654321", app.Store.ContactPersons.Single(p => p.Id == 1).Phone);

            app.Tap("Button: Remove");
            app.WaitFor("== ContactPersonsView ==");
            // Removing returns to the list, where the removed person is gone and the new one
            // stays.
            Assert.DoesNotContain("Joke", app.WaitFor("Piet Smit"));
            Assert.DoesNotContain(app.Store.ContactPersons, p => p.Id == 1);
        }
    }
}
