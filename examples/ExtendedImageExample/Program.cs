/*
 * Starts Forms with the application context, takes the picture path from the first argument or
 * writes a new picture to the temp folder, then blocks until the demo finishes.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace ExtendedImageExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Forms.Init(Android.App.Application.Context, null);
            var picture = args.Length > 0 ? args[0] : ExtendedImageDemo.WritePicture(Path.Combine(Path.GetTempPath(), "extended-image-example.png"));
            Console.WriteLine($"picture      -> {picture}");
            new ExtendedImageDemo(Console.Out).Run(picture).Wait();
        }
    }
}
