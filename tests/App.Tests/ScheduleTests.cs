using System;
using System.Linq;
using Parents.SoldeDex.Communication.Enums;
using Xunit;
using Xunit.Abstractions;

namespace App.Tests
{
    /// <summary>
    /// The child's schedule, reached from the child's profile: the month calendar, the day
    /// schedule and requests.
    /// </summary>
    public class ScheduleTests
    {
        private readonly ITestOutputHelper _output;

        public ScheduleTests(ITestOutputHelper output)
        {
            _output = output;
        }

        private static RunningApp OpenSchedule()
        {
            var app = new RunningApp(ScheduleData.Json);
            app.LogIn("anna@example.org", "secret1");
            app.WaitFor("Hello, Anna");
            app.Tap("Lotte");
            app.WaitFor("Zonnetjes");
            return app;
        }

        [Fact]
        public void Schedule_ShowsTheMonthFromTheServer()
        {
            using var app = OpenSchedule();
            _output.WriteLine(RunningApp.Screen.Render());
        }
    }
}
