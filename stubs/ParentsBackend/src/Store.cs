// Stand-in for the app's server: its in-memory state, loaded from the JSON data file (snake_case
// keys, the Communication models for the records the app sees).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;

namespace ParentsBackend
{
    public class Store
    {
        private static readonly JsonSerializerSettings FileSettings = new JsonSerializerSettings
        {
            ContractResolver = new FileContractResolver()
        };

        /// <summary>
        /// Snake-case keys; members that are only read (worked out from others) are not in the
        /// file, so their names cannot clash with stored ones.
        /// </summary>
        private class FileContractResolver : DefaultContractResolver
        {
            public FileContractResolver()
            {
                NamingStrategy = new SnakeCaseNamingStrategy();
            }

            protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Ignored |= !property.Writable;
                return property;
            }
        }

        private readonly Dictionary<string, int> _sessions = new Dictionary<string, int>();

        public List<OrganizationRecord> Organizations { get; set; } = new List<OrganizationRecord>();
        public List<ParentRecord> Parents { get; set; } = new List<ParentRecord>();
        public List<SalutationModel> Salutations { get; set; } = new List<SalutationModel>();
        public RegisterModel Invite { get; set; }
        public string About { get; set; }

        public List<ChildRecord> Children { get; set; } = new List<ChildRecord>();
        public List<SchoolRecord> Schools { get; set; } = new List<SchoolRecord>();
        public List<InfoItem> Consents { get; set; } = new List<InfoItem>();
        public List<PhotoRecord> Photos { get; set; } = new List<PhotoRecord>();
        public List<RoleModel> Roles { get; set; } = new List<RoleModel>();
        public List<ContactPersonModel> ContactPersons { get; set; } = new List<ContactPersonModel>();
        public List<GroupRecord> Groups { get; set; } = new List<GroupRecord>();
        public List<EventRecord> Events { get; set; } = new List<EventRecord>();
        public List<DayStatusRecord> DayStatuses { get; set; } = new List<DayStatusRecord>();
        public List<BudgetRecord> Budgets { get; set; } = new List<BudgetRecord>();
        public List<MessageRecord> Messages { get; set; } = new List<MessageRecord>();
        public List<DocumentRecord> Documents { get; set; } = new List<DocumentRecord>();
        public List<BookRecord> Bookshelf { get; set; } = new List<BookRecord>();
        public List<AdministrationRecord> Administrations { get; set; } = new List<AdministrationRecord>();
        public List<InvoiceRecord> Invoices { get; set; } = new List<InvoiceRecord>();
        public List<YearlyReportRecord> YearlyReports { get; set; } = new List<YearlyReportRecord>();

        /// <summary>
        /// Stored file contents by name (base64 in the data file): documents, invoices, reports and
        /// photos, the uploaded ones too.
        /// </summary>
        public Dictionary<string, byte[]> Files { get; set; } = new Dictionary<string, byte[]>();

        /// <summary>
        /// Organisation calls are answered one at a time, so handlers change the state freely.
        /// </summary>
        [JsonIgnore] public System.Threading.SemaphoreSlim Gate { get; } = new System.Threading.SemaphoreSlim(1, 1);

        [JsonIgnore] public List<string> PasswordResetMails { get; } = new List<string>();
        [JsonIgnore] public List<SendReportRequest> Reports { get; } = new List<SendReportRequest>();

        public static Store Load(string path)
        {
            var store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path), FileSettings);
            store.PlanPlacements();
            return store;
        }

        public static int NextId(IEnumerable<int> ids)
        {
            return ids.DefaultIfEmpty().Max() + 1;
        }

        public List<ChildRecord> ChildrenOf(ParentRecord parent, int organizationId)
        {
            return Children.Where(c => c.ParentIds.Contains(parent.Profile.Id) && c.OrganizationId == organizationId).ToList();
        }

        /// <summary>
        /// Each child's weekly placements become care events from the month before this one to two
        /// months ahead, except on days its traject is closed or on holiday and where the file
        /// already has an event.
        /// </summary>
        private void PlanPlacements()
        {
            Events.ForEach(e => e.Date = e.Day.ToString("yyyy-MM-dd"));
            DayStatuses.ForEach(s => s.Date = s.Day.ToString("yyyy-MM-dd"));
            var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            foreach (var child in Children)
            {
                foreach (var placement in child.Placements)
                {
                    var group = Groups.First(g => g.Id == placement.GroupId);
                    for (var day = first; day < first.AddMonths(4); day = day.AddDays(1))
                    {
                        if (!string.Equals(day.DayOfWeek.ToString(), placement.Weekday, StringComparison.OrdinalIgnoreCase)
                            || DayStatuses.Any(s => s.TrajectId == child.TrajectId && s.Day == day && s.DayPart == placement.DayPart
                                                    && (s.Status == ScheduleDayStatus.Closed || s.Status == ScheduleDayStatus.Holiday))
                            || Events.Any(e => e.ChildId == child.Profile.Id && e.Day == day && e.DayPart == placement.DayPart))
                            continue;
                        var times = group.Times(placement.DayPart);
                        Events.Add(new EventRecord
                        {
                            Id = NextId(Events.Select(e => e.Id)), ChildId = child.Profile.Id, GroupId = group.Id, Date = day.ToString("yyyy-MM-dd"),
                            DayPart = placement.DayPart, TimeStart = times.StartTimeString, TimeEnd = times.EndTimeString, Status = SheduleStatus.Work
                        });
                    }
                }
            }
        }

        public ParentRecord FindParent(string email)
        {
            return Parents.FirstOrDefault(p => string.Equals(p.Profile.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public string OpenSession(ParentRecord parent)
        {
            lock (_sessions)
            {
                string token = Guid.NewGuid().ToString("N");
                _sessions[token] = parent.Profile.Id;
                return token;
            }
        }

        /// <summary>
        /// The parent whose bearer token the request carries, or null.
        /// </summary>
        public ParentRecord ParentOf(HttpRequest request)
        {
            string header = request.Headers.Authorization.ToString();
            const string scheme = "Bearer ";
            if (!header.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
                return null;
            lock (_sessions)
            {
                if (!_sessions.TryGetValue(header.Substring(scheme.Length).Trim(), out int id))
                    return null;
                return Parents.FirstOrDefault(p => p.Profile.Id == id);
            }
        }

        public void CloseSessions(ParentRecord parent)
        {
            lock (_sessions)
            {
                foreach (var token in _sessions.Where(s => s.Value == parent.Profile.Id).Select(s => s.Key).ToList())
                    _sessions.Remove(token);
            }
        }
    }

    /// <summary>
    /// An organisation with what its server answers about itself.
    /// </summary>
    public class OrganizationRecord : OrganizationModel
    {
        public string About { get; set; }
        public string Disclaimer { get; set; }
        public GetThemeResponse Theme { get; set; }
        public bool MessagingAllowed { get; set; }
        public List<AddChildDataModel> TypesOfCare { get; set; } = new List<AddChildDataModel>();
    }

    /// <summary>
    /// A parent account: the profile the app reads, the password, the organisations the parent
    /// belongs to, the organisations whose disclaimer the parent accepted and the push tokens.
    /// </summary>
    public class ParentRecord
    {
        public string Password { get; set; }
        public List<int> OrganizationIds { get; set; } = new List<int>();
        public List<int> AgreedDisclaimers { get; set; } = new List<int>();
        public List<Dictionary<string, string>> PushTokens { get; set; } = new List<Dictionary<string, string>>();
        public UserModel Profile { get; set; }
    }
}

namespace ParentsBackend
{
    /// <summary>
    /// A child: the profile the app reads, its parents, organisation and traject (contract), its
    /// medical info, the consents given and the weekly placements that make its care events.
    /// </summary>
    public class ChildRecord
    {
        public List<int> ParentIds { get; set; } = new List<int>();
        public int OrganizationId { get; set; }
        public int TrajectId { get; set; }
        public UserModel Profile { get; set; }
        public MedicalInfo MedicalInfo { get; set; } = new MedicalInfo();
        public List<int> Consents { get; set; } = new List<int>();
        public List<PlacementRecord> Placements { get; set; } = new List<PlacementRecord>();
    }

    public class PlacementRecord
    {
        public int GroupId { get; set; }
        public string Weekday { get; set; }
        public string DayPart { get; set; }
    }

    public class SchoolRecord
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public List<LevelRecord> Levels { get; set; } = new List<LevelRecord>();
    }

    public class LevelRecord
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<IdNameModel<int?>> Classes { get; set; } = new List<IdNameModel<int?>>();
    }

    public class PhotoRecord
    {
        public int Id { get; set; }
        public int ChildId { get; set; }
        public string File { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// A group of an organisation with its day part times, places and employees.
    /// </summary>
    public class GroupRecord
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public string Name { get; set; }
        public string Details { get; set; }
        public int Places { get; set; }
        public bool IsFullDayExpected { get; set; }
        public NewPlacementGroupModel.DayPartTime Morning { get; set; }
        public NewPlacementGroupModel.DayPartTime Afternoon { get; set; }
        public List<EmployeeModel> Employees { get; set; } = new List<EmployeeModel>();

        public NewPlacementGroupModel.DayPartTime Times(string dayPart)
        {
            return dayPart == "morning" ? Morning : Afternoon;
        }
    }

    /// <summary>
    /// A day part of a child in a group: planned care (Work), a request, or care called off.
    /// Date is yyyy-MM-dd, or days from today as "+N"/"-N" in the data file.
    /// </summary>
    public class EventRecord
    {
        public int Id { get; set; }
        public int ChildId { get; set; }
        public int GroupId { get; set; }
        public string Date { get; set; }
        public string DayPart { get; set; }
        public string TimeStart { get; set; }
        public string TimeEnd { get; set; }
        public SheduleStatus Status { get; set; }
        public string Comment { get; set; }

        [JsonIgnore] public DateTime Day => Backend.ParseDate(Date);
    }

    public class DayStatusRecord
    {
        public string Date { get; set; }
        public string DayPart { get; set; }
        public int TrajectId { get; set; }
        public string Description { get; set; }
        public ScheduleDayStatus Status { get; set; }

        [JsonIgnore] public DateTime Day => Backend.ParseDate(Date);
    }

    /// <summary>
    /// The hours ("h:mm") a traject has left.
    /// </summary>
    public class BudgetRecord
    {
        public int TrajectId { get; set; }
        public string Flex { get; set; }
        public string Absence { get; set; }
        public string Vacation { get; set; }
    }

    /// <summary>
    /// A message in the inbox of its parents, with what its type shows (group, author, child,
    /// photos, documents), its comments and who has read it.
    /// </summary>
    public class MessageRecord
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public List<int> ParentIds { get; set; } = new List<int>();
        public MessageType Type { get; set; }
        public string Text { get; set; }
        public DateTime SendingDate { get; set; }
        public int GroupId { get; set; }
        public string Group { get; set; }
        public List<int> ChildIds { get; set; } = new List<int>();
        public string EmployeeFullname { get; set; }
        public int AuthorId { get; set; }
        public List<Photo> Photos { get; set; } = new List<Photo>();
        public List<int> DocumentIds { get; set; } = new List<int>();
        public string DatePlacement { get; set; }
        public List<int> ViewedBy { get; set; } = new List<int>();
        public List<CommentRecord> Comments { get; set; } = new List<CommentRecord>();
    }

    public class CommentRecord
    {
        public int Id { get; set; }
        public int AuthorId { get; set; }
        public string AuthorName { get; set; }
        public string Text { get; set; }
        public DateTime SendingDate { get; set; }
        public List<int> ViewedBy { get; set; } = new List<int>();
    }

    public class DocumentRecord
    {
        public int Id { get; set; }
        public List<int> ParentIds { get; set; } = new List<int>();
        public string Name { get; set; }
        public string File { get; set; }
    }

    public class BookRecord
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public DateTime PublicationDate { get; set; }
        public string File { get; set; }
    }

    public class AdministrationRecord
    {
        public int Id { get; set; }
        public int OrganizationId { get; set; }
        public string Name { get; set; }
    }

    public class InvoiceRecord : InvoiceModel
    {
        public int ParentId { get; set; }
        public int AdministrationId { get; set; }
        public string File { get; set; }
    }

    public class YearlyReportRecord : YearlyReportModel
    {
        public int ParentId { get; set; }
        public int AdministrationId { get; set; }
        public string File { get; set; }
    }
}
