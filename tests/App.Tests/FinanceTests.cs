using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.ViewModels.Entities;
using Plugin.XamarinFormsSaveOpenPDFPackage;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The documents and finance tabs. Anna has two documents of her own; De Regenboog's bookshelf
    /// holds six books (five to a page); she has seven invoices at two administrations (D-1001 at
    /// Regenboog KDV in 2026 and 2025, D-1002 at Regenboog BSO) and three yearly reports. Het
    /// Kasteel, Bram's organisation, allows invoices only.
    /// </summary>
    public class FinanceTests
    {
        private static readonly byte[] Pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 test");

        private static readonly string Data = WithDocuments();

        private static string WithDocuments()
        {
            var data = JObject.Parse(TestData.Json);
            data["organizations"][0]["is_allowed_invoices"] = true;
            data["organizations"][0]["is_allowed_yearly_reports"] = true;
            data["organizations"][1]["is_allowed_invoices"] = true;
            data["documents"] = JArray.Parse(@"[
  { ""id"": 1, ""parent_ids"": [ 11 ], ""name"": ""Welcome letter.pdf"", ""file"": ""doc.pdf"" },
  { ""id"": 2, ""parent_ids"": [ 11, 13 ], ""name"": ""Price list.pdf"", ""file"": ""doc.pdf"" } ]");
            var books = new JArray();
            var names = new[] { "House rules", "Pedagogical policy", "Holiday calendar", "Safety policy", "Complaints procedure", "Opening hours" };
            for (var id = 1; id <= names.Length; id++)
            {
                books.Add(JObject.Parse($@"{{ ""id"": {id}, ""organization_id"": 1, ""name"": ""{names[id - 1]}"", ""type"": ""pdf"",
                    ""publication_date"": ""2026-0{id}-15"", ""file"": ""doc.pdf"" }}"));
            }
            data["bookshelf"] = books;
            data["administrations"] = JArray.Parse(@"[
  { ""id"": 1, ""organization_id"": 1, ""name"": ""Regenboog KDV"" }, { ""id"": 2, ""organization_id"": 1, ""name"": ""Regenboog BSO"" } ]");
            var invoices = new JArray();
            for (var id = 1; id <= 6; id++)
            {
                invoices.Add(JObject.Parse($@"{{ ""id"": {id}, ""parent_id"": 11, ""administration_id"": 1, ""invoice_number"": ""F{id:00}"",
                    ""debtor_number"": ""D-1001"", ""invoice_date"": ""{(id <= 4 ? 2026 : 2025)}-{13 - id:00}-01"", ""invoice_amount"": 812.4, ""file"": ""doc.pdf"" }}"));
            }
            invoices.Add(JObject.Parse(@"{ ""id"": 7, ""parent_id"": 11, ""administration_id"": 2, ""invoice_number"": ""B07"",
                ""debtor_number"": ""D-1002"", ""invoice_date"": ""2026-06-01"", ""invoice_amount"": 245.0, ""payment_type"": ""Transfer"", ""file"": ""doc.pdf"" }"));
            data["invoices"] = invoices;
            data["yearly_reports"] = JArray.Parse(@"[
  { ""id"": 1, ""parent_id"": 11, ""administration_id"": 1, ""name"": ""KDV 2025"", ""debtor_number"": ""D-1001"", ""date"": ""2026-01-31"", ""total"": 9420.5, ""file"": ""doc.pdf"" },
  { ""id"": 2, ""parent_id"": 11, ""administration_id"": 1, ""name"": ""KDV 2024"", ""debtor_number"": ""D-1001"", ""date"": ""2025-01-31"", ""total"": 8950.0, ""file"": ""doc.pdf"" },
  { ""id"": 3, ""parent_id"": 11, ""administration_id"": 2, ""name"": ""BSO 2025"", ""debtor_number"": ""D-1002"", ""date"": ""2026-01-31"", ""total"": 1210.0, ""file"": ""doc.pdf"" } ]");
            data["files"] = new JObject { ["doc.pdf"] = Convert.ToBase64String(Pdf) };
            return data.ToString();
        }

        private static RunningApp Open(string tab, string shows, string email = "anna@example.org", string password = "secret1")
        {
            var app = new RunningApp(Data);
            app.LogIn(email, password);
            app.WaitFor("Hello, ");
            app.Tap(tab);
            app.WaitFor(shows);
            return app;
        }

        private static string DocumentsFolder => Path.Combine(FileSystem.AppDataDirectory, "Documents");

        /// <summary>Waits until the list the device keeps holds one more entry than it had; returns that entry.</summary>
        private static T WaitForNew<T>(Func<System.Collections.Generic.IReadOnlyList<T>> list, int had)
        {
            for (var i = 0; i < 100 && list().Count == had; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(had + 1, list().Count);
            return list().Last();
        }

        [Fact]
        public void Documents_SaveOpensTheWrittenFileAndShareHandsItOn()
        {
            using var app = Open("Tab: Documents", "Welcome letter.pdf");

            var opened = Launcher.Opened.Count;
            app.Tap("Grid: Welcome letter.pdf");
            var path = WaitForNew(() => Launcher.Opened, opened);
            Assert.Equal(Path.Combine(DocumentsFolder, "Welcome letter.pdf"), path);
            Assert.Equal(Pdf, File.ReadAllBytes(path));

            var shared = Share.Shared.Count;
            var document = ((ListView)((Grid)((ContentPage)Shell.Current.CurrentPage).Content).Children[0]).ItemsSource.Cast<DocumentViewModel>().Last();
            document.ShareCommand.Execute(null);
            Assert.Equal(Path.Combine(DocumentsFolder, "Price list.pdf"), WaitForNew(() => Share.Shared, shared));
        }
    
        [Fact]
        public void Bookshelf_OpensDownloadsAndSharesADocument()
        {
            using var app = Open("Tab: Documents", "Welcome letter.pdf");
            app.Tap("Top tab: Bookshelf");
            var screen = app.WaitFor("Link: Opening hours");
            Assert.DoesNotContain("House rules", screen);

            var opened = CrossXamarinFormsSaveOpenPDFPackage.OpenedFiles.Count;
            app.Tap("Link: Opening hours");
            var file = WaitForNew(() => CrossXamarinFormsSaveOpenPDFPackage.OpenedFiles, opened).FilePath;
            Assert.Equal("Opening hours", Path.GetFileName(file));
            Assert.Equal(Pdf, File.ReadAllBytes(file));

            app.Tap("Button: Download");
            app.WaitFor("The file Opening hours has been saved.");
            app.Tap("Button: OK");
            Assert.Equal(Pdf, File.ReadAllBytes(Path.Combine(DocumentsFolder, "Opening hours")));

            app.Tap("Button: \u22EE");
            app.WaitFor("15-06-2026");
            var shared = Share.Shared.Count;
            app.Tap("Button: Share");
            Assert.Equal(Path.Combine(DocumentsFolder, "Opening hours (1)"), WaitForNew(() => Share.Shared, shared));
        }
    
        [Fact]
        public void Bookshelf_SearchShowsTheMatchingTitlesAndTheEndOfTheListLoadsTheNextPage()
        {
            using var app = Open("Tab: Documents", "Welcome letter.pdf");
            app.Tap("Top tab: Bookshelf");
            app.WaitFor("Link: Opening hours");
            var bookshelf = (Parents.SoldeDex.ViewModels.BookshelfViewModel)Shell.Current.CurrentPage.BindingContext;

            bookshelf.BookshelfDocumentsThresholdReachedCommand.Execute(null);
            var screen = app.WaitFor("Link: House rules");
            Assert.Contains("Link: Opening hours", screen);
            Assert.Equal(-1, bookshelf.BookshelfDocumentsRemainingItemsThreshold);

            app.Type("Entry:", "policy");
            app.Tap("Frame");
            WaitWithout("Link: Opening hours");
            screen = app.WaitFor("Link: Safety policy");
            Assert.Equal(new[] { "Safety policy", "Pedagogical policy" }, Links(screen));
        }

        private static void WaitWithout(string text)
        {
            for (var i = 0; i < 100 && RunningApp.Screen.Render().Contains(text); i++)
            {
                Thread.Sleep(100);
            }
            Assert.DoesNotContain(text, RunningApp.Screen.Render());
        }

        private static string[] Links(string screen) =>
            screen.Split('\n').Where(l => l.Contains("] Link: ")).Select(l => l.Substring(l.IndexOf("Link: ") + 6).Trim()).ToArray();
    }
}
