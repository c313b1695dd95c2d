using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.Signals;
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
        /// <summary>
        /// Every file entry in the data points to "doc.pdf", whose content is these bytes, so any
        /// opened, saved or shared file can be compared with them.
        /// </summary>
        private static readonly byte[] Pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 test");

        /// <summary>
        /// Built once for the class; each RunningApp writes this JSON into its own fresh folder, so
        /// tests do not share server state.
        /// </summary>
        private static readonly string Data = WithDocuments();

        private static string WithDocuments()
        {
            // Sets the flags on the first two organisations: the first gets invoices and yearly
            // reports, the second gets invoices only. Without these flags the finance tab is
            // hidden, as the last test shows with the unchanged data.
            var data = JObject.Parse(TestData.Json);
            data["organizations"][0]["is_allowed_invoices"] = true;
            data["organizations"][0]["is_allowed_yearly_reports"] = true;
            data["organizations"][1]["is_allowed_invoices"] = true;
            // Document 2 lists two parent ids, so it belongs to more than one parent.
            data["documents"] = JArray.Parse(@"[
  { ""id"": 1, ""parent_ids"": [ 11 ], ""name"": ""Welcome letter.pdf"", ""file"": ""doc.pdf"" },
  { ""id"": 2, ""parent_ids"": [ 11, 13 ], ""name"": ""Price list.pdf"", ""file"": ""doc.pdf"" } ]");
            var books = new JArray();
            var names = new[] { "House rules", "Pedagogical policy", "Holiday calendar", "Safety policy", "Complaints procedure", "Opening hours" };
            // The month is written as "0{id}", so the dates stay valid only while there are at
            // most nine names. For example, id 6 ("Opening hours") gets 2026-06-15.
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
                // The year is 2026 for ids up to 4 and 2025 after that, and the month is 13 - id.
                // So F01 gets 2026-12-01, F04 gets 2026-09-01, F05 gets 2025-08-01 and F06 gets
                // 2025-07-01.
                invoices.Add(JObject.Parse($@"{{ ""id"": {id}, ""parent_id"": 11, ""administration_id"": 1, ""invoice_number"": ""F{id:00}"",
                    ""debtor_number"": ""D-1001"", ""invoice_date"": ""{(id <= 4 ? 2026 : 2025)}-{13 - id:00}-01"", ""invoice_amount"": 812.4, ""file"": ""doc.pdf"" }}"));
            }
            // The only invoice in the second administration, under its own debtor number, dated
            // 2026-06-01. It falls between F04 and F05.
            invoices.Add(JObject.Parse(@"{ ""id"": 7, ""parent_id"": 11, ""administration_id"": 2, ""invoice_number"": ""B07"",
                ""debtor_number"": ""D-1002"", ""invoice_date"": ""2026-06-01"", ""invoice_amount"": 245.0, ""payment_type"": ""Transfer"", ""file"": ""doc.pdf"" }"));
            data["invoices"] = invoices;
            // The app shows each of these as a link reading "Yearly report " plus its name.
            data["yearly_reports"] = JArray.Parse(@"[
  { ""id"": 1, ""parent_id"": 11, ""administration_id"": 1, ""name"": ""KDV 2025"", ""debtor_number"": ""D-1001"", ""date"": ""2026-01-31"", ""total"": 9420.5, ""file"": ""doc.pdf"" },
  { ""id"": 2, ""parent_id"": 11, ""administration_id"": 1, ""name"": ""KDV 2024"", ""debtor_number"": ""D-1001"", ""date"": ""2025-01-31"", ""total"": 8950.0, ""file"": ""doc.pdf"" },
  { ""id"": 3, ""parent_id"": 11, ""administration_id"": 2, ""name"": ""BSO 2025"", ""debtor_number"": ""D-1002"", ""date"": ""2026-01-31"", ""total"": 1210.0, ""file"": ""doc.pdf"" } ]");
            // Maps each file name to base64 content. The server presumably serves the "file"
            // fields from this map.
            data["files"] = new JObject { ["doc.pdf"] = Convert.ToBase64String(Pdf) };
            return data.ToString();
        }

        /// <summary>
        /// Logs in (by default as the first user), waits for the greeting that ends the login, then
        /// opens the tab and waits for text proving its list has loaded.
        /// </summary>
        private static RunningApp Open(string tab, string shows, string email = "anna@example.org", string password = "secret1")
        {
            var app = new RunningApp(Data);
            app.LogIn(email, password);
            app.WaitFor("Hello, ");
            app.Tap(tab);
            app.WaitFor(shows);
            return app;
        }

        /// <summary>
        /// Saves land here. Saving a name that already exists gets " (1)" before the extension, as
        /// the share assertions below expect.
        /// </summary>
        private static string DocumentsFolder => Path.Combine(FileSystem.AppDataDirectory, "Documents");

        /// <summary>Waits until the list the device keeps holds one more entry than it had; returns that entry.</summary>
        private static T WaitForNew<T>(Func<System.Collections.Generic.IReadOnlyList<T>> list, int had)
        {
            // Polls for at most 100 × 100 ms. The assertion then fails on no new entry and also on
            // more than one.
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
            // Reaches into the page layout: the content Grid's first child is the ListView, and
            // its last item is the second document, "Price list.pdf".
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
            // House rules has the oldest date and is sixth in line, so it is not on the first
            // page.
            Assert.DoesNotContain("House rules", screen);

            var opened = CrossXamarinFormsSaveOpenPDFPackage.OpenedFiles.Count;
            app.Tap("Link: Opening hours");
            // The bookshelf opens the file under the book's name with no extension.
            var file = WaitForNew(() => CrossXamarinFormsSaveOpenPDFPackage.OpenedFiles, opened).FilePath;
            Assert.Equal("Opening hours", Path.GetFileName(file));
            Assert.Equal(Pdf, File.ReadAllBytes(file));

            app.Tap("Button: Download");
            app.WaitFor("The file Opening hours has been saved.");
            app.Tap("Button: OK");
            // Download writes into the Documents folder. Because the share below writes the same
            // name again, that copy gets the " (1)" suffix.
            Assert.Equal(Pdf, File.ReadAllBytes(Path.Combine(DocumentsFolder, "Opening hours")));

            app.Tap("Button: \u22EE");
            // The details popup shows the publication date day first: 2026-06-15 appears as
            // "15-06-2026".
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
            // Lets the first page's request finish, because the end of the list asks for more only
            // when nothing is running.
            WaitUntilIdle();

            app.Command("end {0}", "Link: Opening hours");
            var screen = app.WaitFor("Link: House rules");
            Assert.Contains("Link: Opening hours", screen);
            // Once the last book is in, the threshold is expected to be -1, so reaching the end
            // asks for nothing more.
            Assert.Equal(-1, bookshelf.BookshelfDocumentsRemainingItemsThreshold);

            app.Type("Entry:", "policy");
            // Tapping the Frame starts the search for the text typed into the entry.
            app.Tap("Frame");
            WaitWithout("Link: Opening hours");
            screen = app.WaitFor("Link: Safety policy");
            // Only the two titles containing "policy" remain. Safety policy (April) comes before
            // Pedagogical policy (February).
            Assert.Equal(new[] { "Safety policy", "Pedagogical policy" }, Links(screen));

            // Without the server each search is sent three times more before the alert, also after
            // an earlier search has used up its tries.
            app.StopServer();
            app.Type("Entry:", "house");
            app.Tap("Frame");
            app.WaitFor("No internet connection.");
            app.Tap("Button: OK");
            app.Type("Entry:", "hours");
            app.Tap("Frame");
            // One second after the second search, its alert must not show yet; it appears only
            // after that search's own retries.
            Thread.Sleep(1000);
            Assert.DoesNotContain("No internet connection.", RunningApp.Screen.Render());
            app.WaitFor("No internet connection.");
        }

        /// <summary>Waits until no request of the page is running (the end of the list asks only then).</summary>
        private static void WaitUntilIdle()
        {
            // Polls the shared busy flag for at most ten seconds and returns quietly if it never
            // clears.
            for (var i = 0; i < 100 && Common.SoldeDex.Services.ActivityIndicatorService.Instance.IsBusy; i++)
            {
                Thread.Sleep(100);
            }
        }

        private static void WaitWithout(string text)
        {
            // Polls for up to ten seconds, then fails the test if the text is still shown.
            for (var i = 0; i < 100 && RunningApp.Screen.Render().Contains(text); i++)
            {
                Thread.Sleep(100);
            }
            Assert.DoesNotContain(text, RunningApp.Screen.Render());
        }

        /// <summary>
        /// Keeps the rendered lines containing "] Link: " and takes the text after "Link: ". A line
        /// ending "] Link: F01" gives "F01".
        /// </summary>
        private static string[] Links(string screen) =>
            screen.Split('\n').Where(l => l.Contains("] Link: ")).Select(l => l.Substring(l.IndexOf("Link: ") + 6).Trim()).ToArray();
    
        [Fact]
        public void Invoices_OpenDownloadDetailsAndShare()
        {
            using var app = Open("Tab: Finance", "Link: F01");
            // The first page holds the five invoices dated from 2026-12 down to 2026-06; F05 and
            // F06 are left for later.
            Assert.Equal(new[] { "F01", "F02", "F03", "F04", "B07" }, Links(RunningApp.Screen.Render()));

            var opened = CrossXamarinFormsSaveOpenPDFPackage.OpenedFiles.Count;
            app.Tap("Link: F01");
            // An invoice file is named "Invoice_" plus its invoice number plus ".pdf".
            Assert.Equal("Invoice_F01.pdf", Path.GetFileName(WaitForNew(() => CrossXamarinFormsSaveOpenPDFPackage.OpenedFiles, opened).FilePath));

            app.Tap("Button: Download");
            app.WaitFor("The file Invoice_F01.pdf has been saved.");
            app.Tap("Button: OK");
            Assert.Equal(Pdf, File.ReadAllBytes(Path.Combine(DocumentsFolder, "Invoice_F01.pdf")));

            app.Tap("Button: \u22EE");
            var popup = app.WaitFor("Invoice: F01");
            Assert.Contains("Debtor number: D-1001", popup);
            var shared = Share.Shared.Count;
            app.Tap("Button: Share");
            Assert.Equal(Path.Combine(DocumentsFolder, "Invoice_F01 (1).pdf"), WaitForNew(() => Share.Shared, shared));
        }

        [Fact]
        public void Invoices_FiltersByAdministrationDebtorNumberAndYear_AllShowsAllAndTheEndLoadsMore()
        {
            using var app = Open("Tab: Finance", "Link: F01");

            app.Type("Entry:", "BSO");
            // Typing into the entry offers matching administrations; tapping one applies it as the
            // filter.
            app.Tap("Regenboog BSO");
            WaitWithout("Link: F01");
            Assert.Equal(new[] { "B07" }, Links(app.WaitFor("Link: B07")));
            // The unfiltered first page answered late leaves the filtered list as it is.
            var invoices = (Parents.SoldeDex.ViewModels.FinanceInvoicesViewModel)Shell.Current.CurrentPage.BindingContext;
            invoices.SignalDispatcher.SendSignal(new GetParentInvoicesSignal(11, 1, null, null, null));
            // Waits until the server has answered the hand-sent request before checking that the
            // list kept only B07.
            RunningApp.WaitWhileTheServerIsBusy();
            Assert.Equal(new[] { "B07" }, Links(RunningApp.Screen.Render()));
            app.Type("Entry:", string.Empty);
            app.WaitFor("Link: F01");

            app.Type("Picker", "D-1001");
            // Filtering on debtor D-1001 drops B07 and brings in F05, which was not on the first
            // page before.
            app.WaitFor("Link: F05");
            app.Type("choose: All | 2026", "2025");
            WaitWithout("Link: F01");
            // The year 2025 leaves only F05 and F06, the two invoices whose year is 2025.
            Assert.Equal(new[] { "F05", "F06" }, Links(app.WaitFor("Link: F05")));

            app.Type("choose: All | 2026", "All");
            app.WaitFor("Link: F01");
            WaitUntilIdle();
            // With all years selected but the debtor filter still on, the next page adds F05 and
            // F06 and never B07.
            app.Command("end {0}", "Link: F01");
            Assert.Equal(new[] { "F01", "F02", "F03", "F04", "F05", "F06" }, Links(app.WaitFor("Link: F06")));
            Assert.Equal(-1, invoices.InvoicesRemainingItemsThreshold);
        }
    
        [Fact]
        public void YearlyReports_PerAdministration_OpenDownloadDetailsAndShare()
        {
            using var app = Open("Tab: Finance", "Link: F01");
            app.Tap("Top tab: Yearly reports");
            // Reports are listed across both administrations, the two dated 2026-01-31 ahead of
            // the 2025 one.
            Assert.Equal(new[] { "Yearly report KDV 2025", "Yearly report BSO 2025", "Yearly report KDV 2024" }, Links(app.WaitFor("Link: Yearly report KDV 2024")));

            app.Type("Entry:", "BSO");
            app.Tap("Regenboog BSO");
            WaitWithout("Link: Yearly report KDV 2025");
            Assert.Equal(new[] { "Yearly report BSO 2025" }, Links(app.WaitFor("Link: Yearly report BSO 2025")));
            // The unfiltered list answered late leaves the filtered one as it is.
            var reports = (Parents.SoldeDex.ViewModels.FinanceYearlyReportsViewModel)Shell.Current.CurrentPage.BindingContext;
            reports.SignalDispatcher.SendSignal(new GetYearlyReportsSignal(11, null));
            RunningApp.WaitWhileTheServerIsBusy();
            Assert.Equal(new[] { "Yearly report BSO 2025" }, Links(RunningApp.Screen.Render()));

            var opened = CrossXamarinFormsSaveOpenPDFPackage.OpenedFiles.Count;
            app.Tap("Link: Yearly report BSO 2025");
            // A yearly report's file is named by its id (3 here), not by its name.
            Assert.Equal("YearlyReport_3.pdf", Path.GetFileName(WaitForNew(() => CrossXamarinFormsSaveOpenPDFPackage.OpenedFiles, opened).FilePath));

            app.Tap("Button: Download");
            app.WaitFor("The file YearlyReport_3.pdf has been saved.");
            app.Tap("Button: OK");
            Assert.Equal(Pdf, File.ReadAllBytes(Path.Combine(DocumentsFolder, "YearlyReport_3.pdf")));

            app.Tap("Button: \u22EE");
            Assert.Contains("Debtor number: D-1002", app.WaitFor("Yearly report: BSO 2025"));
            var shared = Share.Shared.Count;
            app.Tap("Button: Share");
            Assert.Equal(Path.Combine(DocumentsFolder, "YearlyReport_3 (1).pdf"), WaitForNew(() => Share.Shared, shared));
        }

        [Fact]
        public void FinanceTab_ShowsTheTabsTheOrganisationAllows()
        {
            using var app = new RunningApp(Data);
            // This user belongs to both organisations and must choose one after login; the second
            // one allows invoices only.
            app.LogIn("chris@example.org", "secret3");
            app.WaitFor("Het Kasteel");
            app.Tap("Het Kasteel");
            app.WaitFor("Hello, Chris");
            app.Tap("Tab: Finance");
            var screen = app.WaitFor("Administration name");
            // With only invoices allowed, the finance tab shows no top tabs and goes straight to
            // the invoice list.
            Assert.DoesNotContain("Top tab:", screen);

            app.Tap("Tab: Home");
            // The pages' answers are handled before the theme is reset and the tabs are rebuilt.
            RunningApp.WaitWhileTheServerIsBusy();
            app.Tap("Toolbar: Log out");
            app.WaitFor("Button: OK");
            app.Tap("Button: OK");
            app.LogIn("chris@example.org", "secret3");
            app.WaitFor("De Regenboog");
            app.Tap("De Regenboog");
            app.WaitFor("Hello, Chris");
            // The home page's calls are answered before the finance tab is opened under the
            // organisation that allows both lists.
            RunningApp.WaitWhileTheServerIsBusy();
            app.Tap("Tab: Finance");
            Assert.Contains("Top tab: Yearly reports", app.WaitFor("Top tab: Invoices"));
        }

        [Fact]
        public void FinanceTab_IsHiddenWhenTheOrganisationAllowsNoFinance()
        {
            // The unchanged data sets none of the finance flags, so the tab bar has no finance
            // tab.
            using var app = new RunningApp(TestData.Json);
            app.LogIn("anna@example.org", "secret1");
            Assert.DoesNotContain("Tab: Finance", app.WaitFor("Hello, Anna"));
        }
    }
}
