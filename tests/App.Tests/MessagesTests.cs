using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.ViewModels.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The jobs of the messages tab. Anna's inbox at De Regenboog holds twelve messages: three
    /// unread (a group message with an unread comment, a request about Lotte, a message of the
    /// administration) and nine read group notes, newest first.
    /// </summary>
    public class MessagesTests
    {
        private static readonly string Data = WithMessages();

        private static string WithMessages()
        {
            var data = JObject.Parse(TestData.Json);
            data["organizations"][0]["messaging_allowed"] = true;
            data["groups"] = JArray.Parse(@"[ { ""id"": 1, ""organization_id"": 1, ""name"": ""Zonnetjes"", ""morning"": { ""start"": ""08:00"", ""end"": ""13:00"" } } ]");
            data["children"][0]["placements"] = JArray.Parse(@"[ { ""group_id"": 1, ""weekday"": ""monday"", ""day_part"": ""morning"" } ]");
            var messages = JArray.Parse(@"[
  { ""id"": 1, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 0, ""text"": ""We painted today."", ""sending_date"": ""2026-12-12T09:30:00"",
    ""group_id"": 1, ""group"": ""Zonnetjes"", ""child_ids"": [ 101 ], ""employee_fullname"": ""Sanne de Boer"",
    ""comments"": [ { ""id"": 1, ""author_name"": ""Sanne de Boer"", ""text"": ""She loved it!"", ""sending_date"": ""2026-12-12T10:00:00"" } ] },
  { ""id"": 2, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 2, ""text"": ""Your request has been received."", ""sending_date"": ""2026-12-11T14:00:00"",
    ""child_ids"": [ 101 ], ""date_placement"": ""2026-12-16"" },
  { ""id"": 3, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 4, ""text"": ""The yearly statement is ready."", ""sending_date"": ""2026-12-10T12:00:00"" }
]");
            for (var id = 4; id <= 12; id++)
            {
                messages.Add(JObject.Parse($@"{{ ""id"": {id}, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 0, ""text"": ""Note {id}"",
                    ""sending_date"": ""2026-11-{30 - id}T08:00:00"", ""group_id"": 1, ""group"": ""Zonnetjes"", ""viewed_by"": [ 11 ] }}"));
            }
            data["messages"] = messages;
            return data.ToString();
        }

        private static RunningApp OpenMessages()
        {
            var app = new RunningApp(Data);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            app.Tap("Tab: Messages");
            app.WaitFor("We painted today.");
            return app;
        }

        private static string WaitWithout(string text)
        {
            var screen = RunningApp.Screen.Render();
            for (var i = 0; i < 100 && screen.Contains(text); i++)
            {
                Thread.Sleep(100);
                screen = RunningApp.Screen.Render();
            }
            return screen;
        }

        private static ListView MessageList => ((Grid)((ContentPage)Shell.Current.CurrentPage).Content).Children.OfType<ListView>().Single();

        [Fact]
        public void MessagesTab_ListsTheInboxWithTheUnreadBadgeAndLoadsMoreAtTheEnd()
        {
            using var app = OpenMessages();

            var screen = app.WaitFor("Tab: Messages (4)");
            Assert.Contains("Note 10", screen);
            Assert.DoesNotContain("Note 11", screen);

            ((IInfiniteScrollLoader)MessageList.ItemsSource).LoadMoreAsync().Wait();

            screen = app.WaitFor("Note 12");
            Assert.Contains("Note 11", screen);
            Assert.Contains("We painted today.", screen);
        }

        [Fact]
        public void Filter_ShowsOnlyTheTickedTypes()
        {
            using var app = OpenMessages();
            app.Tap("Toolbar:");
            app.WaitFor("Select filter");

            app.Tap("Grid: MessageFromGroup");
            app.Tap("Grid: DefaultMessages");
            app.Tap("Button: OK");

            var screen = WaitWithout("We painted today.");
            Assert.Contains("Your request has been received.", screen);
            Assert.Contains("The yearly statement is ready.", screen);
            Assert.DoesNotContain("Note 4", screen);
        }
    }
}
