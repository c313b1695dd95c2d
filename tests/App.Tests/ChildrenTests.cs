/*
 * UI tests that drive the parents app through the screens for children: adding one, the child
 * profile, updating school data, medical and additional info, and the photo gallery and message
 * photos. Each test builds a RunningApp from a JSON fixture, logs in and navigates by tapping and
 * typing on labels in the rendered screen text, then checks both that text and the server-side
 * Store. Some tests reach into live controls through Shell.Current.CurrentPage to do what a finger
 * would, such as scrolling, swiping or triggering infinite loading. The polling helpers at the end
 * wait for asynchronous loads before anything is asserted.
 */
using System;
using System.IO;
using System.Linq;
using CarouselView.FormsPlugin.Abstractions;
using DLToolkit.Forms.Controls;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.Views.Popups;
using SelviLia.Framework.Extensibility;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The children's jobs: Home's children, a child's profile, adding and updating a child, the
    /// medical and additional info, and the photos.
    /// </summary>
    public class ChildrenTests
    {
        /// <summary>
        /// Anna's organisation offers day care at two locations and after-school care at one; she has Lotte (with an address,
        /// medical info, a consent and three photos) and Mees; the schools are in Utrecht.
        /// </summary>
        private const string Data = @"{
  ""organizations"": [
    { ""id"": 1, ""name"": ""De Regenboog"", ""city"": ""Utrecht"",
      ""types_of_care"": [ { ""id"": 1, ""type_of_care_name"": ""Day care"", ""locations"": [ { ""id"": 5, ""name"": ""Zonnestraal"" }, { ""id"": 6, ""name"": ""Klavertje"" } ] },
        { ""id"": 2, ""type_of_care_name"": ""After-school care"", ""locations"": [ { ""id"": 7, ""name"": ""BSO De Kikker"" } ] } ] }
  ],
  ""parents"": [
    { ""password"": ""secret1"", ""organization_ids"": [ 1 ], ""agreed_disclaimers"": [ 1 ],
      ""profile"": { ""id"": 11, ""email"": ""anna@example.org"", ""first_name"": ""Anna"", ""last_name"": ""Jansen"", ""street"": ""Oudegracht"", ""house_number"": ""12"", ""zipcode"": ""3511AB"", ""city"": ""Utrecht"" } }
  ],
  ""children"": [
    { ""parent_ids"": [ 11 ], ""organization_id"": 1,
      ""profile"": { ""id"": 101, ""first_name"": ""Lotte"", ""last_name"": ""Jansen"", ""gender"": 1, ""date_birth"": ""2020-03-04"", ""street"": ""Oudegracht"", ""house_number"": ""12"", ""city"": ""Utrecht"", ""school_id"": 1 },
      ""medical_info"": { ""general_info"": ""Asthma"", ""notes_allergies"": ""Peanuts"" },
      ""consents"": [ 1 ] },
    { ""parent_ids"": [ 11 ], ""organization_id"": 1, ""profile"": { ""id"": 102, ""first_name"": ""Mees"", ""last_name"": ""Jansen"" } }
  ],
  ""schools"": [
    { ""id"": 1, ""name"": ""Domschool"", ""city"": ""Utrecht"", ""levels"": [ { ""id"": 1, ""name"": ""Group 1"", ""classes"": [ { ""id"": 1, ""name"": ""1A"" } ] } ] },
    { ""id"": 2, ""name"": ""Eemschool"", ""city"": ""Amersfoort"", ""levels"": [ { ""id"": 2, ""name"": ""Group 3"", ""classes"": [ { ""id"": 2, ""name"": ""3B"" }, { ""id"": 3, ""name"": ""3C"" } ] } ] }
  ],
  ""consents"": [ { ""id"": 1, ""name"": ""Photos on the website"" }, { ""id"": 2, ""name"": ""Trips by car"" } ],
  ""photos"": [
    { ""id"": 1, ""child_id"": 101, ""file"": ""beach.jpg"", ""text"": ""At the beach"" },
    { ""id"": 2, ""child_id"": 101, ""file"": ""park.jpg"", ""text"": ""In the park"" },
    { ""id"": 3, ""child_id"": 101, ""file"": ""zoo.jpg"", ""text"": ""At the zoo"" }
  ]
}";

        /// <summary>
        /// Base64 content served for both message photo files in the message photos test; the saved
        /// file is compared with its decoded bytes.
        /// </summary>
        private const string Jpeg = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAA0JCgsKCA0LCgsODg0PEyAVExISEyccHhcgLikxMC4pLSwzOko+MzZGNywtQFdBRkxOUlNSMj5aYVpQYEpRUk//2wBDAQ4ODhMREyYVFSZPNS01T09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT0//wAARCAAQABADASIAAhEBAxEB/8QAFQABAQAAAAAAAAAAAAAAAAAAAAb/xAAUEAEAAAAAAAAAAAAAAAAAAAAA/8QAFQEBAQAAAAAAAAAAAAAAAAAABQb/xAAUEQEAAAAAAAAAAAAAAAAAAAAA/9oADAMBAAIRAxEAPwCqARpZ/9k=";

        /// <summary>
        /// Starts the app on the given fixture and waits for the home greeting, so every caller
        /// begins on Home with data loaded; tests pass a modified copy of Data to add messages or
        /// photos.
        /// </summary>
        private static RunningApp LoggedIn(string data = Data)
        {
            var app = new RunningApp(data);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            return app;
        }

        /// <summary>
        /// The PARENTS_PICTURES_DIR variable must be set before the app starts, so the gallery
        /// choice can return the one picture placed there.
        /// </summary>
        [Fact]
        public void AddChild_WithAPhoto_CreatesTheChildWhoThenShowsOnHome()
        {
            // A fresh GUID-named folder keeps this picture apart from folders made by other tests
            // in the temp directory.
            var pictures = Path.Combine(Path.GetTempPath(), "app-tests-pictures-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pictures);
            File.WriteAllBytes(Path.Combine(pictures, "sara.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            Environment.SetEnvironmentVariable("PARENTS_PICTURES_DIR", pictures);
            using var app = LoggedIn();

            app.Tap("Add child");
            app.WaitFor("Do you want to register a new child?");
            app.Tap("Button: OK");
            app.WaitFor("Picker Type of care");
            app.Tap("CachedImage");
            // The button label is read from MediaManager itself, so the tap matches whatever text
            // the app shows for choosing from the gallery.
            app.Tap("Button: " + Parents.SoldeDex.Managers.MediaManager.MediaChooseFromGallery);
            app.Type("<First name>", "Sara");
            app.Type("<Last name>", "Jansen");
            app.Type("Picker Gender", "Girl");
            app.Type("Date:", "2021-03-04");
            // Type of care is chosen before the location because the location picker lists only
            // the chosen type's locations.
            app.Type("Picker Type of care", "Day care");
            app.Type("Picker Location:", "Klavertje");
            app.Tap("Button: Save");

            // WaitFor returns the screen it found; the child's grid entry must appear on the page
            // that still shows the greeting, which shows the save led back to Home.
            Assert.Contains("Hello, Anna", app.WaitFor("Grid: Sara"));
            var sara = app.Store.Children.Single(c => c.Profile.FirstName == "Sara");
            Assert.Equal(new[] { 11 }, sara.ParentIds);
            // Klavertje has location id 6 in the fixture, and the id is stored as a string; "Girl"
            // in the picker must map to the Female value of the Gender enum.
            Assert.Equal(("Day care", "6", (int)Parents.SoldeDex.Communication.Enums.Gender.Female), (sara.Profile.TypeOfCare, sara.Profile.LocationId1, sara.Profile.Gender));
            Assert.NotNull(sara.Profile.UserPhoto);
            // The birth date comes back in the same year-month-day form it was typed in.
            Assert.Equal("2021-03-04", sara.Profile.Birthdate);
        }

        /// <summary>
        /// Checks three rules of the add form: the second-choice location leaves out the first
        /// choice, a type change swaps the location list, and a form without names is refused.
        /// </summary>
        [Fact]
        public void AddChild_LaterLocationsLeaveOutTheChosenOnesAnotherTypeDropsThemAndNoNameSendsNothing()
        {
            using var app = LoggedIn();
            app.Tap("Add child");
            app.WaitFor("Do you want to register a new child?");
            app.Tap("Button: OK");
            app.WaitFor("choose: Day care | After-school care");

            app.Type("Picker Type of care", "Day care");
            app.Type("Picker Location:", "Zonnestraal");
            // With Zonnestraal as the first choice, Day care's two locations leave only Klavertje
            // for the second choice.
            Assert.Contains("(second choice):  (choose: Klavertje)", RunningApp.Screen.Render());
            app.Type("Picker Type of care", "After-school care");
            Assert.Contains("Picker Location:  (choose: BSO De Kikker)", RunningApp.Screen.Render());
            // After-school care has one location, so the second choice has nothing left to offer.
            Assert.Contains("(second choice):  (choose: )", RunningApp.Screen.Render());

            app.Tap("Button: Save");
            app.WaitFor("This field is required.");
            // The fixture holds two children, so a count of two means the refused form sent
            // nothing.
            Assert.Equal(2, app.Store.Children.Count);
        }
    
        /// <summary>
        /// Adds a message with two photos plus a "files" map from file name to content, so the
        /// server can serve the image bytes the carousel shows and the save writes.
        /// </summary>
        [Fact]
        public void MessagePhotos_ShowOneAtATimeAndTheShownOneIsSaved()
        {
            var data = JObject.Parse(Data);
            data["messages"] = JArray.Parse(@"[ { ""id"": 1, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 0, ""text"": ""Our trip."", ""sending_date"": ""2026-12-12T09:30:00"",
                ""photos"": [ { ""id"": 1, ""path"": ""beach.jpg"" }, { ""id"": 2, ""path"": ""park.jpg"" } ] } ]");
            data["files"] = new JObject { ["beach.jpg"] = Jpeg, ["park.jpg"] = Jpeg };
            using var app = LoggedIn(data.ToString());
            app.Tap("Tab: Messages");
            app.WaitFor("Our trip.");
            app.Tap("Our trip.");
            app.WaitFor("2 Photos");

            app.Tap("2 Photos");
            app.WaitFor("Toolbar:");
            // The photo page's content is the carousel itself; the cast throws if the page is laid
            // out differently.
            var carousel = (CarouselViewControl)((ContentPage)Shell.Current.CurrentPage).Content;
            // ItemsSource is filled asynchronously, so the count is taken only once it is
            // non-null.
            Assert.Equal(2, WaitUntil(() => carousel.ItemsSource)?.Cast<object>().Count());
            // A swipe shows the next photo.
            carousel.Position = 1;
            app.Tap("Toolbar:");

            // Setting Position to 1 moved to the second photo, so the file the toolbar saves must
            // end in park.jpg; the path is found among the files the launcher was asked to open.
            var saved = WaitUntil(() => Launcher.Opened.LastOrDefault(f => f.EndsWith("park.jpg")));
            Assert.Equal(Convert.FromBase64String(Jpeg), File.ReadAllBytes(saved));
        }

        /// <summary>
        /// Opens the profile of child 101 from Home; the street appears only once that child's
        /// address has loaded.
        /// </summary>
        private static RunningApp LotteProfile(string data = Data)
        {
            var app = LoggedIn(data);
            app.Tap("Lotte");
            app.WaitFor("Oudegracht");
            return app;
        }

        /// <summary>The screen once no popup covers it and it shows the text.</summary>
        private static string WaitForPage(string text)
        {
            // Returns the screen only when no popup is on top and the text is shown, so a page
            // behind a closing popup does not count; null keeps WaitUntil polling.
            return WaitUntil(() =>
            {
                var screen = RunningApp.Screen.Render();
                return !screen.StartsWith("== Popup") && screen.Contains(text) ? screen : null;
            });
        }

        [Fact]
        public void ChildProfile_ShowsDetailsAndAddressAndManageSiblingsSwitchesToASibling()
        {
            using var app = LotteProfile();

            // Child 101 has school_id 1, so the school name shows once the school lookup has
            // completed.
            var screen = app.WaitFor("Domschool");
            Assert.Contains("Girl", screen);
            Assert.Contains("Street", screen);
            Assert.Contains("Button: Medical info", screen);
            Assert.Contains("Button: Additional info", screen);

            // The profile offers the siblings once the chosen events are handled.
            new ManageSiblingsPopup(ServiceContainerManager.Default.Resolve<ChilldManager>().Children.ToList()).ShowAsync();
            // The sibling popup is built from ChilldManager's children and shown directly instead
            // of through the profile's events.
            app.WaitFor("== Popup: ManageSiblingsPopup");
            app.Tap("Mees");

            // The second child has no address in the fixture, so the street vanishing shows the
            // profile switched children.
            Assert.DoesNotContain("Oudegracht", WaitForPage("Mees"));
        }

        /// <summary>
        /// Each picker is filled only after the choice before it has loaded its list: the city
        /// picks the schools, the school its levels, and the level its classes.
        /// </summary>
        [Fact]
        public void UpdateChild_LoadsSchoolsLevelsAndClassesAsEachIsChosenSavesThemAndTheProfileShowsThem()
        {
            using var app = LotteProfile();
            app.Tap("Toolbar:");
            app.WaitFor("Picker School: Domschool");

            app.Type("<Initials>", "L.");
            app.Type("<First name>", "Charlotte");
            // "Amers" is typed as the start of a city name; the Amersfoort suggestion is then
            // tapped to load that city's schools.
            app.Type("<City of the school>", "Amers");
            app.Tap("ContentView: Amersfoort");
            app.WaitFor("choose: Eemschool)");
            app.Type("Picker School", "Eemschool");
            app.WaitFor("choose: Group 3)");
            app.Type("Picker Level", "Group 3");
            app.WaitFor("choose: 3B | 3C)");
            app.Type("Picker Class", "3C");
            app.Tap("Button: Save");

            app.WaitFor("== Charlotte");
            var lotte = app.Store.Children.Single(c => c.Profile.Id == 101).Profile;
            // Eemschool, Group 3 and class 3C have ids 2, 2 and 3 in the fixture; the untouched
            // birth date must survive the save unchanged.
            Assert.Equal(("Charlotte", "L.", 2, 2, 3, "2020-03-04"), (lotte.FirstName, lotte.Initials, lotte.SchoolId, lotte.LevelId, lotte.ClassId, lotte.Birthdate));
            Assert.Contains("Eemschool", app.WaitFor("3C"));
        }

        [Fact]
        public void MedicalInfo_ShowsInThePopupAndSavingSendsTheChanges()
        {
            using var app = LotteProfile();
            app.Tap("Button: Medical info");
            Assert.Contains("Asthma", app.WaitFor("== Popup"));

            app.Type("Editor: Peanuts", "Peanuts, eggs");
            app.Tap("Button: Save");

            // Polls the store until the allergies note holds the new text; the pattern yields null
            // until then so WaitUntil keeps waiting.
            var info = WaitUntil(() => app.Store.Children.Single(c => c.Profile.Id == 101).MedicalInfo is var i && i.AllergiesNotes == "Peanuts, eggs" ? i : null);
            // The unchanged general info is sent along, and the change is stamped with the
            // parent's full name.
            Assert.Equal(("Asthma", "Anna Jansen"), (info.GeneralMedicalInfo, info.ChangedByParent));
            // The popup has to be gone before the button is tapped again, or the tap would land on
            // the closing popup.
            WaitForPage("Button: Medical info");
            app.Tap("Button: Medical info");
            Assert.Contains("Editor: Peanuts, eggs", app.WaitFor("== Popup"));
            app.Tap("Button: Cancel");
        }

        [Fact]
        public void AdditionalInfo_TheChosenConsentsAreSavedAndShownAfterReload()
        {
            using var app = LotteProfile();
            app.Tap("Button: Additional info");
            app.WaitFor("Trips by car");

            // The fixture child already has consent 1, so the one unticked box belongs to the
            // second consent.
            app.Tap("CheckBox: [ ]");
            app.Tap("Button: Save");

            // Two consents in the store means the new one was added and the old one kept.
            Assert.NotNull(WaitUntil(() => app.Store.Children.Single(c => c.Profile.Id == 101).Consents.Count == 2 ? "saved" : null));
            WaitForPage("Button: Additional info");
            app.Tap("Button: Additional info");
            Assert.DoesNotContain("CheckBox: [ ]", app.WaitFor("Trips by car"));
            app.Tap("Button: Cancel");
        }

        [Fact]
        public void Photos_TheGalleryLoadsMoreAtTheEndAndADetailSwipesToTheNextAndPrevious()
        {
            // Fifty-five photos are one more than a first page of fifty, leaving five for the
            // infinite load.
            var data = JObject.Parse(Data);
            data["photos"] = new JArray(Enumerable.Range(1, 55).Select(i => new JObject { ["id"] = i, ["child_id"] = 101, ["file"] = $"p{i}.jpg", ["text"] = $"Photo {i}." }));
            using var app = LotteProfile(data.ToString());
            var gallery = (FlowListView)((ContentPage)Shell.Current.CurrentPage).FindByName("GalleryListView");
            // Counts rendered gallery items by splitting on their name: n occurrences give n + 1
            // pieces, hence the minus one.
            Assert.Equal(50, WaitUntil(() => gallery.FlowItemsSource?.Count == 50 ? RunningApp.Screen.Render() : null).Split("GalleryItemView").Length - 1);

            // The last row has appeared: the list shows the loading row and asks for more.
            gallery.FlowIsLoadingInfinite = true;
            app.WaitFor("Loading...");
            gallery.FlowLoadingCommand.Execute(null);
            Assert.NotNull(WaitUntil(() => gallery.FlowItemsSource.Count == 55 ? "more" : null));

            app.Tap("GalleryItemView");
            // The first item opens the photo with the highest id, which the gallery shows first.
            app.WaitFor("Photo 55.");
            var page = (ContentPage)Shell.Current.CurrentPage;
            // A left pan of 80 goes to photo 54, and a right pan of 80 returns to 55.
            Swipe(page, -80);
            app.WaitFor("Photo 54.");
            Swipe(page, 80);
            app.WaitFor("Photo 55.");
        }

        [Fact]
        public void PhotoDetails_AShortOrUpwardSwipeKeepsThePhotoAndALeftSwipeAtTheLastLoadedOneLoadsMore()
        {
            var data = JObject.Parse(Data);
            data["photos"] = new JArray(Enumerable.Range(1, 55).Select(i => new JObject { ["id"] = i, ["child_id"] = 101, ["file"] = $"p{i}.jpg", ["text"] = $"Photo {i}." }));
            using var app = LotteProfile(data.ToString());
            var gallery = (FlowListView)((ContentPage)Shell.Current.CurrentPage).FindByName("GalleryListView");
            var screen = WaitUntil(() => gallery.FlowItemsSource?.Count == 50 ? RunningApp.Screen.Render() : null);
            // Rendered lines begin with a bracketed index such as "[12]"; the substring between
            // the bracket characters gives the number Screen.Tap takes, here the last item loaded.
            var last = screen.Split('\n').Last(l => l.Contains("GalleryItemView"));
            RunningApp.Screen.Tap(int.Parse(last.Substring(1, last.IndexOf(']') - 1)));
            // With fifty of fifty-five loaded from the highest id down, the last loaded photo is
            // number 6.
            app.WaitFor("Photo 6.");
            var page = (ContentPage)Shell.Current.CurrentPage;

            // A pan of 40 is too short and one of 60 across by 90 down is mostly vertical; neither
            // may change the photo.
            Swipe(page, -40);
            Swipe(page, -60, 90);
            Assert.Contains("Photo 6.", RunningApp.Screen.Render());
            // A left pan of 80 asks for photo 5, which is not among the fifty loaded, so the page
            // must load more before showing it.
            Swipe(page, -80);
            app.WaitFor("Photo 5.");
        }

        /// <summary>
        /// Plays a pan on the page's root Grid through its single PanGestureRecognizer: start,
        /// halfway, full offset, complete, all with gesture id 1. Offsets are cumulative, so the
        /// last pan sets the total; the default Y of 10 keeps it mostly horizontal.
        /// </summary>
        private static void Swipe(ContentPage page, double totalX, double totalY = 10)
        {
            var grid = (Grid)page.Content;
            var pan = (IPanGestureController)grid.GestureRecognizers.OfType<PanGestureRecognizer>().Single();
            pan.SendPanStarted(grid, 1);
            pan.SendPan(grid, totalX / 2, totalY / 2, 1);
            pan.SendPan(grid, totalX, totalY, 1);
            pan.SendPanCompleted(grid, 1);
        }

        /// <summary>
        /// Waits until value returns non-null, then calls it once more and returns that fresh
        /// result.
        /// </summary>
        private static T WaitUntil<T>(Func<T> value)
        {
            RunningApp.WaitWhile(() => value() == null);
            return value();
        }
    }
}
