// Stand-in for the app's server: an organisation server's document and finance calls (the
// parent's documents, the bookshelf, administrations, debtor numbers, invoices, yearly reports and
// their files).
using System;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Parents.SoldeDex.Communication.Models;
using static ParentsBackend.Backend;

namespace ParentsBackend
{
    public static class DocumentEndpoints
    {
        private const int PageSize = 5;

        public static void Map(RouteGroupBuilder organization)
        {
            var parent = organization.MapGroup("parents/{parentId:int}").AddEndpointFilter(async (context, next) =>
                Session(context.HttpContext).Profile.Id.ToString() == (string)context.HttpContext.Request.RouteValues["parentId"]
                    ? await next(context)
                    : Error(HttpStatusCode.Forbidden, "Not your account"));

            organization.MapGet("parents/get-files/{parentId:int}", (int parentId, HttpContext http, Store store) =>
                Session(http).Profile.Id != parentId
                    ? Error(HttpStatusCode.Forbidden, "Not your account")
                    : Json(new DocumentsResponse
                    {
                        Success = true,
                        Documents = store.Documents.Where(d => d.ParentIds.Contains(parentId))
                            .Select(d => new DocumentModel { Id = d.Id, Name = d.Name, Path = FileUrl(http.Request, d.File) }).ToList()
                    }));

            // The organisation's bookshelf, newest first, whose names hold the searched text.
            parent.MapGet("documents", (string name, int? page, HttpContext http, Store store) =>
            {
                var books = store.Bookshelf.Where(b => b.OrganizationId == OrganizationId(http)
                                                       && (string.IsNullOrEmpty(name) || b.Name.Contains(name, StringComparison.OrdinalIgnoreCase)))
                    .OrderByDescending(b => b.PublicationDate).ToList();
                return Json(new AllDocumentsResponse
                {
                    Success = true,
                    Data = new AllDocumentsResponse.PageData
                    {
                        CurrentPage = Math.Max(page ?? 1, 1),
                        LastPage = LastPage(books.Count),
                        Data = Page(books, page)
                            .Select(b => new AllDocumentsResponse.DocumentModel { Id = b.Id, Name = b.Name, Type = b.Type, PublicationDate = b.PublicationDate }).ToList()
                    }
                });
            });

            parent.MapGet("documents/{id:int}/download/{type}", (int id, string type, HttpContext http, Store store) =>
            {
                var book = store.Bookshelf.FirstOrDefault(b => b.Id == id && b.OrganizationId == OrganizationId(http) && string.Equals(b.Type, type, StringComparison.OrdinalIgnoreCase));
                return Download(store, book?.File);
            });

            parent.MapGet("administrations", (int parentId, HttpContext http, Store store) =>
                Json(new AdministrationResponse
                {
                    Success = true,
                    Administrations = Administrations(http, store, parentId).Select(a => new AdministrationModel { Id = a.Id, Name = a.Name }).ToList()
                }));

            parent.MapGet("invoices/get-debtor-numbers", (int parentId, Store store) =>
                Json(new DebtorNumbersResponse
                {
                    Success = true,
                    DebtorNumbers = store.Invoices.Where(i => i.ParentId == parentId).Select(i => i.DebtorNumber)
                        .Concat(store.YearlyReports.Where(r => r.ParentId == parentId).Select(r => r.DebtorNumber))
                        .Where(n => n != null).Distinct().Select(n => new DebtorNumberModel { DebtorNumber = n }).ToList()
                }));

            // The parent's invoices of this organisation, newest first, filtered and paged.
            parent.MapGet("invoices", (int parentId, int? administration_id, string debtor_number, int? year, int? page, HttpContext http, Store store) =>
            {
                var administrations = Administrations(http, store, parentId).Select(a => a.Id).ToList();
                var invoices = store.Invoices.Where(i => i.ParentId == parentId && administrations.Contains(i.AdministrationId)
                                                         && (administration_id == null || i.AdministrationId == administration_id)
                                                         && (string.IsNullOrEmpty(debtor_number) || i.DebtorNumber == debtor_number)
                                                         && (year == null || i.InvoiceDate.Year == year))
                    .OrderByDescending(i => i.InvoiceDate).ToList();
                return Json(new InvoicesResponse
                {
                    Success = true,
                    Data = new InvoicesResponse.InvoicesData
                    {
                        CurrentPage = Math.Max(page ?? 1, 1),
                        LastPage = LastPage(invoices.Count),
                        Invoices = Page(invoices, page).Select(i => Copy<InvoiceModel>(i)).ToList()
                    }
                });
            });

            parent.MapGet("invoices/{id:int}/download", (int parentId, int id, Store store) =>
                Download(store, store.Invoices.FirstOrDefault(i => i.Id == id && i.ParentId == parentId)?.File));

            parent.MapGet("yearly-reports", (int parentId, int? administration_id, HttpContext http, Store store) =>
            {
                var administrations = Administrations(http, store, parentId).Select(a => a.Id).ToList();
                return Json(new YearlyReportsResponse
                {
                    Success = true,
                    YearlyReports = store.YearlyReports.Where(r => r.ParentId == parentId && administrations.Contains(r.AdministrationId)
                                                                   && (administration_id == null || r.AdministrationId == administration_id))
                        .OrderByDescending(r => r.Date).Select(r => Copy<YearlyReportModel>(r)).ToList()
                });
            });

            parent.MapGet("yearly-reports/{id:int}/download", (int parentId, int id, Store store) =>
                Download(store, store.YearlyReports.FirstOrDefault(r => r.Id == id && r.ParentId == parentId)?.File));
        }

        /// <summary>
        /// The organisation's administrations that hold invoices or yearly reports of the parent.
        /// </summary>
        private static System.Collections.Generic.List<AdministrationRecord> Administrations(HttpContext http, Store store, int parentId)
        {
            return store.Administrations.Where(a => a.OrganizationId == OrganizationId(http)
                                                    && (store.Invoices.Any(i => i.ParentId == parentId && i.AdministrationId == a.Id)
                                                        || store.YearlyReports.Any(r => r.ParentId == parentId && r.AdministrationId == a.Id))).ToList();
        }

        private static int LastPage(int count)
        {
            return Math.Max((count + PageSize - 1) / PageSize, 1);
        }

        private static System.Collections.Generic.IEnumerable<T> Page<T>(System.Collections.Generic.List<T> items, int? page)
        {
            return items.Skip((Math.Max(page ?? 1, 1) - 1) * PageSize).Take(PageSize);
        }

        private static IResult Download(Store store, string file)
        {
            lock (store.Files)
                return file != null && store.Files.TryGetValue(file, out var bytes) ? File(file, bytes) : Error(HttpStatusCode.NotFound, "No such file");
        }
    }
}
