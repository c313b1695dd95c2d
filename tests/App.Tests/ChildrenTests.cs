using System;
using System.IO;
using System.Linq;
using CarouselView.FormsPlugin.Abstractions;
using Newtonsoft.Json.Linq;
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
        /// Anna's organisation offers day care at two locations; she has Lotte (with an address,
        /// medical info, a consent and three photos) and Mees; the schools are in Utrecht.
        /// </summary>
        private const string Data = @"{
  ""organizations"": [
    { ""id"": 1, ""name"": ""De Regenboog"", ""city"": ""Utrecht"",
      ""types_of_care"": [ { ""id"": 1, ""type_of_care_name"": ""Day care"", ""locations"": [ { ""id"": 5, ""name"": ""Zonnestraal"" }, { ""id"": 6, ""name"": ""Klavertje"" } ] } ] }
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

        private const string Jpeg = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAA0JCgsKCA0LCgsODg0PEyAVExISEyccHhcgLikxMC4pLSwzOko+MzZGNywtQFdBRkxOUlNSMj5aYVpQYEpRUk//2wBDAQ4ODhMREyYVFSZPNS01T09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT0//wAARCAAQABADASIAAhEBAxEB/8QAFQABAQAAAAAAAAAAAAAAAAAAAAb/xAAUEAEAAAAAAAAAAAAAAAAAAAAA/8QAFQEBAQAAAAAAAAAAAAAAAAAABQb/xAAUEQEAAAAAAAAAAAAAAAAAAAAA/9oADAMBAAIRAxEAPwCqARpZ/9k=";

        private static RunningApp LoggedIn(string data = Data)
        {
            var app = new RunningApp(data);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            return app;
        }

        [Fact]
        public void AddChild_WithAPhoto_CreatesTheChildWhoThenShowsOnHome()
        {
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
            app.Tap("Button: " + Parents.SoldeDex.Managers.MediaManager.MediaChooseFromGallery);
            app.Type("<First name>", "Sara");
            app.Type("<Last name>", "Jansen");
            app.Type("Picker Add child gender", "Girl");
            app.Type("Date:", "2021-03-04");
            app.Type("Picker Type of care", "Day care");
            app.Type("Picker Location:", "Klavertje");
            app.Tap("Button: Save");

            Assert.Contains("Hello, Anna", app.WaitFor("Grid: Sara"));
            var sara = app.Store.Children.Single(c => c.Profile.FirstName == "Sara");
            Assert.Equal(new[] { 11 }, sara.ParentIds);
            Assert.Equal(("Day care", "6", (int)Parents.SoldeDex.Communication.Enums.Gender.Female), (sara.Profile.TypeOfCare, sara.Profile.LocationId1, sara.Profile.Gender));
            Assert.NotNull(sara.Profile.UserPhoto);
        }
    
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
            var carousel = (CarouselViewControl)((ContentPage)Shell.Current.CurrentPage).Content;
            Assert.Equal(2, WaitUntil(() => carousel.ItemsSource)?.Cast<object>().Count());
            // A swipe shows the next photo.
            carousel.Position = 1;
            app.Tap("Toolbar:");

            var saved = WaitUntil(() => Launcher.Opened.LastOrDefault(f => f.EndsWith("park.jpg")));
            Assert.Equal(Convert.FromBase64String(Jpeg), File.ReadAllBytes(saved));
        }

        private static T WaitUntil<T>(Func<T> value)
        {
            for (var i = 0; i < 100 && value() == null; i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            return value();
        }
    }
}
