using System;
using System.Linq;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The touch gestures of the phone, typed as the text screen's commands.
    /// </summary>
    public class GestureTests
    {
        [Fact]
        public void Schedule_SwipeToTheNextMonthAndHoldTwoDays_SelectsTheEventsBetween()
        {
            using var app = new RunningApp(ScheduleData.Json);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            app.Tap("Lotte");
            app.WaitFor(DateTime.Today.ToString("MMMM yyyy"));
            RunningApp.WaitWhileTheServerIsBusy();

            Command("swipe {0} left", "(swipe)");
            app.WaitFor(DateTime.Today.AddMonths(1).ToString("MMMM yyyy"));
            // The period's events are marked in the loaded months only: the next month's answer comes first.
            var schedule = (ChildProfileViewModel)Shell.Current.CurrentPage.BindingContext;
            RunningApp.WaitWhile(() => !schedule.Events.Keys.Any(day => day.Month == DateTime.Today.AddMonths(1).Month));
            RunningApp.WaitWhileTheServerIsBusy();
            Command("hold {0}", "Grid: 1 (hold)");
            Command("hold {0}", "Grid: 28 (hold)");

            app.WaitFor("Button: Clear selection");
        }

        private static void Command(string command, string element)
        {
            RunningApp.Screen.Render();
            RunningApp.Screen.Command(string.Format(command, RunningApp.Screen.Number(element)));
        }
    }
}
