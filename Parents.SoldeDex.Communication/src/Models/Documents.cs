/*
 * Declares the JSON shapes that Newtonsoft.Json fills from the answers of the document, invoice,
 * administration, yearly report and debtor number calls. Item classes carry
 * SnakeCaseNamingStrategy, so a property such as InvoiceNumber reads the key invoice_number. Each
 * response class extends ResponseBase and adds either one list or one Data block.
 * AllDocumentsResponse and InvoicesResponse are paged: CurrentPage and LastPage arrive next to the
 * items of one page.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Parents.SoldeDex.Communication.Models
{
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class DocumentModel : IModelBase
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Path is text as the server gives it; nothing here checks or joins it.
        /// </summary>
        public string Path { get; set; }
    }

    public class DocumentsResponse : ResponseBase
    {
        public List<DocumentModel> Documents { get; set; }
    }

    /// <summary>
    /// One page of the bookshelf.
    /// </summary>
    public class AllDocumentsResponse : ResponseBase
    {
        public PageData Data { get; set; }

        [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
        public class PageData
        {
            /// <summary>
            /// The page numbers arrive with the items, so a caller can compare CurrentPage with
            /// LastPage to decide whether to ask for more.
            /// </summary>
            public int CurrentPage { get; set; }
            public int LastPage { get; set; }
            /// <summary>
            /// Inside AllDocumentsResponse the name DocumentModel resolves to the nested class
            /// below, not to the namespace-level one. Page items therefore carry Type and
            /// PublicationDate instead of Path.
            /// </summary>
            public List<DocumentModel> Data { get; set; }
        }

        [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
        public class DocumentModel
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Type { get; set; }
            public DateTime PublicationDate { get; set; }
        }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class InvoiceModel
    {
        public int Id { get; set; }
        public string InvoiceNumber { get; set; }
        public string DebtorNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        /// <summary>
        /// Nullable, so a missing or null payment key stays null. InvoiceDate is a plain DateTime
        /// and keeps DateTime's default when its key is absent.
        /// </summary>
        public DateTimeOffset? PaymentDateTimeOffset { get; set; }
        /// <summary>
        /// decimal keeps an amount such as 12.10 exact, without binary rounding.
        /// </summary>
        public decimal InvoiceAmount { get; set; }
        public string PaymentType { get; set; }
    }

    public class InvoicesResponse : ResponseBase
    {
        public InvoicesData Data { get; set; }

        [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
        public class InvoicesData
        {
            public List<InvoiceModel> Invoices { get; set; }
            public int CurrentPage { get; set; }
            public int LastPage { get; set; }
        }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class AdministrationModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The name, as the administration lists show it.
        /// </summary>
        public override string ToString() => Name;
    }

    public class AdministrationResponse : ResponseBase
    {
        public List<AdministrationModel> Administrations { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class YearlyReportModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DebtorNumber { get; set; }
        public DateTime Date { get; set; }
        public decimal Total { get; set; }
    }

    public class YearlyReportsResponse : ResponseBase
    {
        public List<YearlyReportModel> YearlyReports { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class DebtorNumberModel
    {
        public string DebtorNumber { get; set; }
    }

    public class DebtorNumbersResponse : ResponseBase
    {
        public List<DebtorNumberModel> DebtorNumbers { get; set; }
    }
}
