/*
 * Starts Forms with the application context, then runs the view manager demo, printing to the
 * console.
 */
using System;
using Xamarin.Forms;

namespace ViewManagerExample
{
    public static class Program
    {
        public static void Main()
        {
            Forms.Init(Android.App.Application.Context, null);
            new ViewManagerDemo(Console.Out).Run();
        }
    }
}
