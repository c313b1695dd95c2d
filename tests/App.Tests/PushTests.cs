/*
 * Checks the app's push handling end to end against the in-process server, with each test starting
 * a fresh RunningApp from TestData.Json and signing in as parent 11. The first test compares the
 * server's stored push tokens with the device's token, and then waits for that token to change
 * after log-out. The other two put a message straight into the server's Store, then deliver a
 * messaging event or launch with message extras, and read the resulting screen text.
 */
using System;
using System.Linq;
using Android.Content;
using Firebase.Iid;
using Firebase.Messaging;
using Parents.SoldeDex.Communication.Models;
using ParentsBackend;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The push jobs: the device's token reaches the server after log-in and is given up on
    /// log-out, a push while the app runs refreshes the badges, and the launch intent of a tapped
    /// message notification opens the message.
    /// </summary>
    public class PushTests
    {
        /// <summary>
        /// Read again on every access, so the log-out test can compare the registered value with
        /// whatever the instance ID hands out afterwards.
        /// </summary>
        private static string DeviceToken => FirebaseInstanceId.Instance.GetToken(null, null);

        /// <summary>
        /// Message 7 is addressed to parent 11 in group 1; its id matches the "message_id" extra
        /// both push tests send, and its text is what the details screen is expected to show.
        /// </summary>
        private static void AddMessage(RunningApp app) => app.Store.Messages.Add(new MessageRecord
        {
            Id = 7, OrganizationId = 1, ParentIds = { 11 }, Type = MessageType.Group, Text = "We painted today.",
            SendingDate = DateTime.Now, GroupId = 1, Group = "Zonnetjes", EmployeeFullname = "Sanne de Boer"
        });

        /// <summary>
        /// WaitWhile gives up silently at the timeout, so the condition is asserted once more to
        /// turn a timeout into a test failure.
        /// </summary>
        private static void Eventually(Func<bool> condition)
        {
            RunningApp.WaitWhile(() => !condition());
            Assert.True(condition());
        }

        [Fact]
        public void LogIn_SendsTheDeviceTokenToTheServerAndLogOutDeletesIt()
        {
            using var app = new RunningApp(TestData.Json);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");

            var anna = app.Store.Parents.Single(p => p.Profile.Id == 11);
            // The token upload can finish after the greeting appears, so the test polls instead of
            // reading the list at once.
            Eventually(() => anna.PushTokens.Count == 1);
            var token = DeviceToken;
            Assert.Equal(token, anna.PushTokens[0]["token"]);
            // The server stores the parent id as the string "11", not as a number.
            Assert.Equal("11", anna.PushTokens[0]["parent_id"]);

            app.Tap("Toolbar: Log out");
            app.WaitFor("Do you want to log out?");
            app.Tap("Button: OK");
            app.WaitFor("Button: Log in");
            // The deletion is seen on the device: GetToken returning a value other than the
            // registered one shows the old token was given up.
            Eventually(() => DeviceToken != token);
        }

        [Fact]
        public void Push_WhileTheAppRuns_RefreshesTheMessagesBadge()
        {
            using var app = new RunningApp(TestData.Json);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            // Added after log-in and before the push, so the refresh the push starts finds exactly
            // one message and the tab reads "(1)".
            AddMessage(app);

            Android.App.Application.Context.StartService(new Intent(FirebaseMessaging.MessagingEvent)
                .PutExtra("gcm.notification.body", "New message").PutExtra("type", "message").PutExtra("message_id", "7"));

            app.WaitFor("Tab: Messages (1)");
        }

        [Fact]
        public void Start_FromAMessageNotificationTap_OpensTheMessageAfterLogIn()
        {
            // A launcher intent carrying the same "type" and "message_id" extras a tapped
            // notification would carry.
            var tap = new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher)
                .PutExtra("type", "message").PutExtra("message_id", "7");
            using var app = new RunningApp(TestData.Json);
            AddMessage(app);
            // Restart finishes the first activity and relaunches with the tap intent; the app must
            // keep the requested message until log-in completes.
            app.Restart(tap);

            app.LogIn("anna@example.org", "secret1");

            var screen = app.WaitFor("We painted today.");
            // The screen text starts each page with its view name, so this tells the details page
            // apart from a list that also shows the text.
            Assert.Contains("== MessageDetailsView ==", screen);
        }
    }
}
