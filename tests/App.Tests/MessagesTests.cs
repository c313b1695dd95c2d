/*
 * UI tests for the messages tab: the list with its unread badge and paging, the type filter,
 * details, creating and deleting messages, comments, documents and opening a message from a
 * notification. Data builds the fixture from the shared TestData.Json by adding a group, a
 * placement for the first child, thirteen messages and two documents, optionally switching off
 * messaging for the organization. OpenMessages logs in and opens the tab; tests then tap screen
 * labels, call the list's infinite loader directly, or execute view model commands, and check the
 * rendered screen and the server Store. The polling helpers wait up to about ten seconds for a
 * screen to change.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.ViewModels.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Extended;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The jobs of the messages tab. Anna's inbox at De Regenboog holds thirteen messages: three
    /// unread (a group message with an unread comment, a request about Lotte, a message of the
    /// administration), nine read group notes and, oldest, a read wizard message.
    /// </summary>
    public class MessagesTests
    {
        private static string Data(bool messagingAllowed = true)
        {
            var data = JObject.Parse(TestData.Json);
            // Only the first organization and the first child of the shared fixture are changed;
            // the tests rely on those being the parent's organization and child 101.
            data["organizations"][0]["messaging_allowed"] = messagingAllowed;
            data["groups"] = JArray.Parse(@"[ { ""id"": 1, ""organization_id"": 1, ""name"": ""Zonnetjes"", ""morning"": { ""start"": ""08:00"", ""end"": ""13:00"" } } ]");
            // The Monday morning placement in group 1 is what lets a new message for the child
            // offer the Zonnetjes group.
            data["children"][0]["placements"] = JArray.Parse(@"[ { ""group_id"": 1, ""weekday"": ""monday"", ""day_part"": ""morning"" } ]");
            // Messages 1 to 3 have no viewed_by, so they are unread; message 13 is older than all
            // the notes, so it comes last in the list.
            var messages = JArray.Parse(@"[
  { ""id"": 1, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 0, ""text"": ""We painted today."", ""sending_date"": ""2026-12-12T09:30:00"",
    ""group_id"": 1, ""group"": ""Zonnetjes"", ""child_ids"": [ 101 ], ""employee_fullname"": ""Sanne de Boer"", ""document_ids"": [ 2 ],
    ""comments"": [ { ""id"": 1, ""author_name"": ""Sanne de Boer"", ""text"": ""She loved it!"", ""sending_date"": ""2026-12-12T10:00:00"" } ] },
  { ""id"": 2, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 2, ""text"": ""Your request has been received."", ""sending_date"": ""2026-12-11T14:00:00"",
    ""child_ids"": [ 101 ], ""date_placement"": ""2026-12-16"" },
  { ""id"": 3, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 4, ""text"": ""The yearly statement is ready."", ""sending_date"": ""2026-12-10T12:00:00"" },
  { ""id"": 13, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 3, ""text"": ""Wizard step done."", ""sending_date"": ""2026-11-01T08:00:00"", ""viewed_by"": [ 11 ] }
]");
            // Notes 4 to 12 are read group messages sent on day 30 - id of the month: note 4 on
            // day 26, note 12 on day 18, so higher ids are older.
            for (var id = 4; id <= 12; id++)
            {
                messages.Add(JObject.Parse($@"{{ ""id"": {id}, ""organization_id"": 1, ""parent_ids"": [ 11 ], ""type"": 0, ""text"": ""Note {id}"",
                    ""sending_date"": ""2026-11-{30 - id}T08:00:00"", ""group_id"": 1, ""group"": ""Zonnetjes"", ""viewed_by"": [ 11 ] }}"));
            }
            data["messages"] = messages;
            // Document 1 belongs to the parent, but message 1 lists only document 2, so only that
            // one may show with the message.
            data["documents"] = JArray.Parse(@"[ { ""id"": 1, ""parent_ids"": [ 11 ], ""name"": ""Price list.pdf"" }, { ""id"": 2, ""name"": ""Paint recipe.pdf"" } ]");
            return data.ToString();
        }

        private static RunningApp OpenMessages(bool messagingAllowed = true)
        {
            // Unlike the other tests in the class, this one waits for the first message, so the
            // list has loaded before any test uses it.
            var app = new RunningApp(Data(messagingAllowed));
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            app.Tap("Tab: Messages");
            app.WaitFor("We painted today.");
            return app;
        }

        /// <summary>
        /// Polls up to 100 times, 100 ms apart; it returns the last screen even if the text is
        /// still there, so callers must assert on the result.
        /// </summary>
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

        /// <summary>
        /// Taps the message in the list and waits until its details page shows it.
        /// </summary>
        private static void OpenDetails(RunningApp app, string text)
        {
            app.Tap(text);
            var screen = RunningApp.Screen.Render();
            // Waits until the details page is on top and shows the text; the loop ends silently
            // after about ten seconds.
            for (var i = 0; i < 100 && !(screen.StartsWith("== MessageDetailsView") && screen.Contains(text)); i++)
            {
                Thread.Sleep(100);
                screen = RunningApp.Screen.Render();
            }
        }

        /// <summary>
        /// The page content must be a Grid holding exactly one ListView; Single throws otherwise.
        /// </summary>
        private static ListView MessageList => ((Grid)((ContentPage)Shell.Current.CurrentPage).Content).Children.OfType<ListView>().Single();

        [Fact]
        public void MessagesTab_ListsTheInboxWithTheUnreadBadgeAndLoadsMoreAtTheEnd()
        {
            using var app = OpenMessages();

            // The badge of 4 counts the three unread messages plus the unread comment on message
            // 1.
            var screen = app.WaitFor("Tab: Messages (4)");
            // Newest first, the first page runs from message 1 through note 10, ten items, so note
            // 11 is still missing.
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

            // Tapping a ticked type unticks it; with group and default messages off, only the
            // request and the administration message should stay.
            app.Tap("Grid: MessageFromGroup");
            app.Tap("Grid: DefaultMessages");
            app.Tap("Button: OK");

            var screen = WaitWithout("We painted today.");
            Assert.Contains("Your request has been received.", screen);
            Assert.Contains("The yearly statement is ready.", screen);
            Assert.DoesNotContain("Note 4", screen);
        }

        [Fact]
        public void OpeningARequestMessage_ShowsItsChildAndMarksItRead()
        {
            using var app = OpenMessages();

            app.Tap("Your request has been received.");

            // Opening the request drops the badge from 4 to 3 and shows the child the request is
            // about.
            var screen = app.WaitFor("Tab: Messages (3)");
            Assert.Contains("Lotte", screen.Substring(screen.IndexOf("MessageDetailsView")));
            Assert.Contains(11, app.Store.Messages.Single(m => m.Id == 2).ViewedBy);
        }

        [Fact]
        public void CreateMessage_SendsItToTheChildsGroupAndTheListShowsIt()
        {
            using var app = OpenMessages();
            app.Tap("Button: +");
            app.WaitFor("Picker Child");

            // The child picker is given "1"; the group picker then lists only the groups from that
            // child's placements.
            app.Type("Picker Child", "1");
            app.WaitFor("choose: Zonnetjes");
            app.Type("Picker Select group", "Zonnetjes");
            app.Type("Editor", "Lotte has a cold & a cough.");
            app.Tap("Button: Send");

            app.WaitFor("| Lotte has a cold & a cough.");
            // The stored text must equal the typed one, ampersand included, and carry the child's
            // id and group name.
            var sent = app.Store.Messages.Single(m => m.Text == "Lotte has a cold & a cough.");
            Assert.Equal(new[] { 101 }, sent.ChildIds);
            Assert.Equal("Zonnetjes", sent.Group);
        }

        [Fact]
        public void Comments_AreMarkedReadAndASentCommentShows()
        {
            using var app = OpenMessages();
            OpenDetails(app, "We painted today.");
            app.Tap("Button: COMMENTS");

            app.WaitFor("She loved it!");
            // Opening the comments marks the unread comment read, taking the badge from 3 to 2.
            app.WaitFor("Tab: Messages (2)");
            app.Type("Editor", "Thank you & see you!");
            app.Tap("Button: Send comment");

            app.WaitFor("| Thank you & see you!");
            var comments = app.Store.Messages.Single(m => m.Id == 1).Comments;
            Assert.Equal("Thank you & see you!", comments.Last().Text);
            // The first comment, the one the fixture had, now lists the parent among its readers.
            Assert.Contains(11, comments.First().ViewedBy);
        }

        [Fact]
        public void MessageDocuments_ShowTheMessagesOwnOnly()
        {
            using var app = OpenMessages();
            OpenDetails(app, "We painted today.");
            app.Tap("1 Documents");

            app.WaitFor("Paint recipe.pdf");
            // The second check waits for the server to go quiet, so a late load of other documents
            // would show up.
            RunningApp.WaitWhileTheServerIsBusy();
            Assert.DoesNotContain("Price list.pdf", app.WaitFor("Paint recipe.pdf"));
        }

        [Fact]
        public void DeleteMessage_AfterConfirmationIsGoneFromTheServerAndTheList()
        {
            using var app = OpenMessages();
            // The delete command is run on the note's view model, since the list gives no tap
            // target for it.
            var message = MessageList.ItemsSource.OfType<GroupMessageViewModel>().Single(m => m.Text == "Note 4");

            message.DeleteMessageCommand.Execute(null);
            app.WaitFor("Do you want to remove this message?");
            app.Tap("Button: OK");

            Assert.DoesNotContain("Note 4", WaitWithout("Note 4"));
            Assert.DoesNotContain(app.Store.Messages, m => m.Id == 4);
        }

        [Fact]
        public void NotificationTap_OpensTheMessageAndRefreshesTheBadge()
        {
            using var app = new RunningApp(Data());
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");

            // Starts the launcher activity with the extras a message notification carries,
            // pointing at message 3.
            new Instrumentation().StartActivitySync(new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher)
                .PutExtra("type", "message").PutExtra("message_id", "3"));

            var screen = app.WaitFor("The yearly statement is ready.");
            Assert.Contains("AdministrationMessageDetailsView", screen);
            // Message 3 was unread, so opening it from the notification takes the badge from 4 to
            // 3.
            app.WaitFor("Tab: Messages (3)");
        }

        [Fact]
        public void Filter_WithNoTypeTickedStaysOpen()
        {
            using var app = OpenMessages();
            app.Tap("Toolbar:");
            // Tapping all five types unticks every one of them.
            foreach (var type in new[] { "MessageFromGroup", "DefaultMessages", "PlacementMessages", "WizardMessages", "AdministrationMessage" })
                app.Tap("Grid: " + type);

            Assert.Contains("Button: OK (disabled)", RunningApp.Screen.Render());
            // Back must leave the filter open while nothing is ticked.
            RunningApp.Screen.Back();
            Assert.Contains("Select filter", RunningApp.Screen.Render());

            app.Tap("Grid: WizardMessages");
            app.Tap("Button: OK");
            // With only wizard messages ticked, the wizard message is the first of the list and
            // shows without loading more.
            app.WaitFor("Wizard step done.");
        }

        [Fact]
        public void WizardMessage_HasNoDetailsToOpen()
        {
            using var app = OpenMessages();
            ((IInfiniteScrollLoader)MessageList.ItemsSource).LoadMoreAsync().Wait();

            app.Tap("Wizard step done.");

            // The tap must leave the list in place instead of opening a details page.
            Assert.Contains("MessagesView", app.WaitFor("Note 12"));
        }

        [Fact]
        public void LoadMore_StopsAfterAnEmptyPage()
        {
            using var app = OpenMessages();
            var loader = (IInfiniteScrollLoader)MessageList.ItemsSource;

            // The second page holds messages 11 to 13; the loader still allows more until a page
            // comes back empty.
            loader.LoadMoreAsync().Wait();
            Assert.True(loader.CanLoadMore);
            loader.LoadMoreAsync().Wait();

            Assert.False(loader.CanLoadMore);
            Assert.Equal(13, MessageList.ItemsSource.Cast<object>().Count());
        }

        [Fact]
        public void DeleteMessage_CancelledKeepsIt()
        {
            using var app = OpenMessages();
            MessageList.ItemsSource.OfType<GroupMessageViewModel>().Single(m => m.Text == "Note 4").DeleteMessageCommand.Execute(null);
            app.WaitFor("Do you want to remove this message?");

            app.Tap("Button: Cancel");

            Assert.Contains("Note 4", app.WaitFor("MessagesView"));
            Assert.Contains(app.Store.Messages, m => m.Id == 4);
        }

        [Fact]
        public void WithoutMessagingPermission_NoMessageOrCommentCanBeSent()
        {
            using var app = OpenMessages(messagingAllowed: false);
            app.Tap("Button: +");
            app.Type("Picker Child", "1");
            app.WaitFor("choose: Zonnetjes");
            app.Type("Picker Select group", "Zonnetjes");
            app.Type("Editor", "Lotte has a cold.");
            // Without messaging permission the Send button stays disabled even with every field
            // filled.
            Assert.Contains("Button: Send (disabled)", RunningApp.Screen.Render());

            RunningApp.Screen.Back();
            OpenDetails(app, "We painted today.");
            app.Tap("Button: COMMENTS");
            // The comments open, but no comment box or Send button is offered.
            Assert.DoesNotContain("Send comment", app.WaitFor("She loved it!"));
        }
    }
}
