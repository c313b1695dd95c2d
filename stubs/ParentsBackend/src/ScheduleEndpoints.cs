// Stand-in for the app's server: an organisation server's schedule calls (month and period
// schedules, day statuses, groups, budgets, requests, managing events of the children).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Communication.Models.Extensions;
using static ParentsBackend.Backend;

namespace ParentsBackend
{
    public static class ScheduleEndpoints
    {
        /// <summary>
        /// The kinds of the parents' period schedule, in the order it lists them.
        /// </summary>
        private static readonly EventType[] Kinds = { EventType.CareMoments, EventType.PlacementRequest, EventType.CancelledCare, EventType.Sickness };

        public static void Map(RouteGroupBuilder organization)
        {
            organization.MapPost("children/{id:int}/month-schedule", async (int id, HttpContext http, Store store) =>
            {
                var child = ChildrenEndpoints.OwnChild(http, store, id);
                var form = await http.Request.ReadFormAsync();
                if (child == null || !DateTime.TryParseExact(form["month"], "yyyy-MM", CultureInfo.InvariantCulture, DateTimeStyles.None, out var month))
                    return Error(HttpStatusCode.NotFound, "No such child or month");
                bool InMonth(DateTime day) => day.Year == month.Year && day.Month == month.Month;
                return Json(new GetScheduleMonthResponse
                {
                    Success = true,
                    Month = new GroupsMonthModel
                    {
                        Groups = store.Events.Where(e => e.ChildId == id && InMonth(e.Day)).Select(e => ToEvent<ScheduleEvent>(store, e)).ToList(),
                        DateStatuses = new List<List<ScheduleDayStatusModel>>
                        {
                            store.DayStatuses.Where(s => s.TrajectId == child.TrajectId && InMonth(s.Day)).Select(s => new ScheduleDayStatusModel
                            {
                                Date = s.Date, DayPart = s.DayPart, TrajectId = s.TrajectId, Description = s.Description, Status = s.Status
                            }).ToList()
                        }
                    }
                });
            });

            // Marks a day part of the child absent, sick or on holiday (or back to care).
            organization.MapPut("children/update-schedule", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var child = ChildrenEndpoints.OwnChild(http, store, FormInt(form, "child_id"));
                var record = store.Events.FirstOrDefault(e => e.Id == FormInt(form, "id") && e.ChildId == child?.Profile.Id);
                var status = (SheduleStatus)FormInt(form, "status");
                if (record == null)
                    return Error(HttpStatusCode.NotFound, "No such day part");
                if (record.Day < DateTime.Today)
                    return Error(HttpStatusCode.BadRequest, "Past days cannot be changed");
                if (status != SheduleStatus.Absent && status != SheduleStatus.Sick && status != SheduleStatus.Holidays && status != SheduleStatus.Work)
                    return Error(HttpStatusCode.BadRequest, "Unknown status");
                record.Status = status;
                return Json(ChildrenEndpoints.Child(http, child));
            });

            organization.MapPost("children/{id:int}/period-schedule", async (int id, HttpContext http, Store store) =>
            {
                var period = await ReadJson<DatePeriod>(http.Request);
                if (ChildrenEndpoints.OwnChild(http, store, id) == null || period == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                return Json(new PeriodScheduleData
                {
                    Success = true,
                    Data = new PeriodScheduleData.PeriodData
                    {
                        Groups = store.Events.Where(e => e.ChildId == id && e.Day >= period.FirstDate.Date && e.Day <= period.LastDate.Date)
                            .OrderBy(e => e.Day).Select(e => ToEvent<ScheduleEvent>(store, e)).ToList()
                    }
                });
            });

            // All children's events of the period by kind; the children's events of one day part
            // are one event with the children as its siblings.
            organization.MapPost("parents/{parentId:int}/period-schedule", async (int parentId, HttpContext http, Store store) =>
            {
                var parent = Session(http);
                var body = await ReadJson<JObject>(http.Request);
                if (parent.Profile.Id != parentId || body == null)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                DateTime first = ParseDate((string)body["first_date"]), last = ParseDate((string)body["last_date"]);
                var children = store.ChildrenOf(parent, OrganizationId(http));
                var events = store.Events.Where(e => children.Any(c => c.Profile.Id == e.ChildId) && e.Day >= first && e.Day <= last).ToList();
                var statuses = Kinds.Select(kind => new ScheduleEventsStatus
                {
                    Type = kind,
                    Events = new ObservableCollection<ScheduleEventWithSiblings>(events.Where(e => KindOf(e.Status) == kind)
                        .GroupBy(e => (e.Day, e.DayPart)).OrderBy(g => g.Key.Day).Select(day =>
                        {
                            var shown = ToEvent<ScheduleEventWithSiblings>(store, day.First());
                            shown.Siblings = new ObservableCollection<SiblingDayPartModel>(day.Select(e => new SiblingDayPartModel
                            {
                                Id = e.ChildId,
                                FirstName = Child(store, e).Profile.FirstName,
                                DayPart = ToEvent<ScheduleEventWithSiblings>(store, e)
                            }));
                            return shown;
                        }))
                }).ToList();
                return Json(new ParentsPeriodScheduleData { Success = true, Data = new ParentsPeriodScheduleData.ParentsPeriodData { EventsStatuses = statuses } });
            });

            organization.MapPost("parents/{parentId:int}/update-events", async (int parentId, HttpContext http, Store store) =>
            {
                var request = await ReadJson<ManageEventsRequest>(http.Request);
                if (Session(http).Profile.Id != parentId || request?.Events == null)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var errors = new List<ErrorItem>();
                foreach (var change in request.Events.Where(e => e.Action != Actions.Ignore))
                {
                    var record = OwnEvent(http, store, change.Id);
                    string error = record == null ? $"Unknown event {change.Id}" : Change(store, record, change);
                    if (error != null)
                        errors.Add(new ErrorItem { Text = error, Message = error });
                }
                return Json(new ResponseBase { Success = errors.Count == 0, Errors = errors });
            });

            organization.MapPost("parents/{parentId:int}/delete-requests", async (int parentId, HttpContext http, Store store) =>
            {
                var request = await ReadJson<ManageEventsRequest>(http.Request);
                if (Session(http).Profile.Id != parentId || request?.Events == null)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var errors = new List<ErrorItem>();
                foreach (var change in request.Events)
                {
                    var record = OwnEvent(http, store, change.Id);
                    if (record?.Status == SheduleStatus.Request)
                        RemoveRequest(store, record);
                    else
                        errors.Add(new ErrorItem { Text = $"No request {change.Id}", Message = $"No request {change.Id}" });
                }
                return Json(new ResponseBase { Success = errors.Count == 0, Errors = errors });
            });

            // New day parts for the chosen siblings become requests; the others are changed or
            // removed. When a request needs an extra place or budget, nothing is done until the
            // parent allows it.
            organization.MapPost("parents/{parentId:int}/manage-events", async (int parentId, HttpContext http, Store store) =>
            {
                var request = await ReadJson<ManageEventsRequest>(http.Request);
                if (Session(http).Profile.Id != parentId || request?.Events == null)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var work = new List<(ChildRecord Child, ScheduleEvent Change, EventRecord Record)>();
                foreach (var change in request.Events.Where(e => e.Action != Actions.Ignore))
                {
                    var own = OwnEvent(http, store, change.Id);
                    var ids = change.SiblingsIds?.Count > 0 ? change.SiblingsIds : own == null ? new List<int>() : new List<int> { own.ChildId };
                    foreach (var id in ids)
                    {
                        var child = ChildrenEndpoints.OwnChild(http, store, id);
                        if (child == null)
                            return Json(new SendRequestResponse { Success = false, Message = $"No such child {id}", Errors = new List<ErrorItem> { new ErrorItem { Message = $"No such child {id}", Text = $"No such child {id}" } } });
                        string dayPart = change.PartDay != DayPart.None ? change.PartDay.ToString().ToLowerInvariant() : ParseDayPart(change.DayPart);
                        var day = change.Day != default ? change.Day.Date : ParseDate(change.Date);
                        work.Add((child, change, store.Events.FirstOrDefault(e => e.ChildId == id && e.Day == day && e.DayPart == dayPart)));
                    }
                }
                // A confirmed unavailability only changes the day part's status.
                var adds = work.Where(w => w.Change.Action != Actions.Remove && w.Change.Action != Actions.Confirm
                                            && (w.Record == null || w.Record.Status != SheduleStatus.Work && w.Record.Status != SheduleStatus.Request)).ToList();
                string info = adds.Select(a => Extra(store, a.Child, a.Change)).FirstOrDefault(i => i != null);
                if (info != null && request.AllowExtra == 0)
                    return Json(new SendRequestResponse { Success = true, Info = info });
                var errors = new List<ErrorItem>();
                foreach (var (child, change, record) in work)
                {
                    var answer = adds.Any(a => a.Child == child && a.Change == change)
                        ? Request(store, child, change.GroupId != 0 ? change.GroupId : record?.GroupId ?? 0, change.Day != default ? change.Day.Date : ParseDate(change.Date),
                            change.PartDay != DayPart.None ? change.PartDay.ToString().ToLowerInvariant() : ParseDayPart(change.DayPart), change.TimeStart, change.TimeEnd, change.Comment, true)
                        : null;
                    string error = answer == null ? Change(store, record, change) : answer.Success ? null : answer.Message;
                    if (error != null)
                        errors.Add(new ErrorItem { Text = error, Message = error });
                }
                return Json(new SendRequestResponse { Success = errors.Count == 0, Errors = errors, Message = errors.FirstOrDefault()?.Message });
            });

            organization.MapPost("children/{id:int}/schedule-employee", async (int id, HttpContext http, Store store) =>
            {
                var payload = await ReadJson<GetEmployeesSchedulePayload>(http.Request);
                if (ChildrenEndpoints.OwnChild(http, store, id) == null || payload == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                var employees = store.Groups.Where(g => payload.GroupIds?.Contains(g.Id) == true).SelectMany(g => g.Employees)
                    .GroupBy(e => e.FullName).Select(e => e.First()).ToList();
                return Json(new GetEmployeesScheduleResponse { Success = true, TakenCareEmployees = employees });
            });

            organization.MapPost("children/{id:int}/siblings-groups", async (int id, HttpContext http, Store store) =>
            {
                var payload = await ReadJson<GetSiblingsGroupsPayload>(http.Request);
                if (ChildrenEndpoints.OwnChild(http, store, id) == null || payload == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                var day = ParseDate(payload.Date);
                string dayPart = ParseDayPart(payload.DayPart);
                var siblings = store.ChildrenOf(Session(http), OrganizationId(http)).Select(c => new SiblingModel
                {
                    Id = c.Profile.Id,
                    FirstName = c.Profile.FirstName,
                    UserPhoto = c.Profile.UserPhoto,
                    Groups = store.Events.Where(e => e.ChildId == c.Profile.Id && e.Day == day && e.DayPart == dayPart).Select(e => (Group)ToEvent<ScheduleEvent>(store, e)).ToList()
                });
                return Json(new GetSiblingsGroupsResponse { Success = true, Siblings = new ObservableCollection<SiblingModel>(siblings) });
            });

            organization.MapGet("children/{id:int}/groups-by-date/{date}", (int id, string date, HttpContext http, Store store) =>
            {
                var child = ChildrenEndpoints.OwnChild(http, store, id);
                var day = ParseDate(date);
                if (child == null || day < DateTime.Today)
                    return Error(HttpStatusCode.BadRequest, "No such child, or a past date");
                var groups = store.Groups.Where(g => g.OrganizationId == child.OrganizationId).Select(g => new NewPlacementGroupModel
                {
                    // A group the child is placed in is on the child's traject; any other would be a new traject (see get-budgets).
                    Id = g.Id, GroupName = g.Name, RouteId = child.Placements.Any(p => p.GroupId == g.Id) ? child.TrajectId : child.TrajectId * 100 + g.Id,
                    Details = g.Details, IsFullDayExpected = g.IsFullDayExpected,
                    SuggestedMorningTime = Closed(store, child, day, "morning") ? null : g.Morning,
                    SuggestedAfternoonTime = Closed(store, child, day, "afternoon") ? null : g.Afternoon
                }).Where(g => g.SuggestedMorningTime != null || g.SuggestedAfternoonTime != null);
                return Json(new GetNewPlacementGroupsResponse
                {
                    Success = true,
                    Response = new GetNewPlacementGroupsResponse.Data { Groups = new ObservableCollection<NewPlacementGroupModel>(groups) }
                });
            });

            organization.MapGet("parents/get-budgets/{trajectId:int}/{date}", (int trajectId, string date, HttpContext http, Store store) =>
            {
                // A new traject in another group (child traject * 100 + group) shares the child's budgets.
                var child = store.ChildrenOf(Session(http), OrganizationId(http)).FirstOrDefault(c => c.TrajectId == trajectId || c.TrajectId == trajectId / 100);
                if (child == null || ParseDate(date) == DateTime.MinValue)
                    return Error(HttpStatusCode.NotFound, "No such traject or date");
                var budget = Budget(store, child.TrajectId);
                return Json(new GetBudgetsResponse { Success = true, FlexBudget = budget.Flex, AbsenceBudget = budget.Absence, VacationBudget = budget.Vacation });
            });

            organization.MapPost("parents/get-group-info", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var child = store.ChildrenOf(Session(http), OrganizationId(http)).FirstOrDefault(c => c.TrajectId == FormInt(form, "traject_id"));
                var group = store.Groups.FirstOrDefault(g => g.Id == FormInt(form, "group_id") && g.OrganizationId == child?.OrganizationId);
                string dayPart = ParseDayPart(form["day_part"]);
                if (group == null)
                    return Json(new GetGroupInfoResponse { Success = false, Message = "No such group" });
                if (Closed(store, child, ParseDate(form["date"]), dayPart))
                    return Json(new GetGroupInfoResponse { Success = false, Message = "The location is closed then" });
                var times = group.Times(dayPart);
                return Json(new GetGroupInfoResponse
                {
                    Success = true,
                    Data = new GetGroupInfoResponse.GroupInfo { GroupName = group.Name, From = times.StartTimeString, To = times.EndTimeString, Comment = group.Details }
                });
            });

            organization.MapPost("parents/send-request", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var child = ChildrenEndpoints.OwnChild(http, store, FormInt(form, "child_id"));
                if (child == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                return Json(Request(store, child, FormInt(form, "group_id"), ParseDate(form["date"]), ParseDayPart(form["day_part"]),
                    form["start_time"], form["end_time"], form["comment"], FormInt(form, "allow_e") == 1));
            });

            organization.MapPost("parents/send-whole-day-request", async (HttpContext http, Store store) =>
            {
                var request = await ReadJson<WholeDayRequestModel>(http.Request);
                var child = ChildrenEndpoints.OwnChild(http, store, request?.ChildId ?? 0);
                if (child == null)
                    return Error(HttpStatusCode.NotFound, "No such child");
                var day = ParseDate(request.Date);
                var parts = new[] { ("morning", request.Morning), ("afternoon", request.Afternoon) }.Where(p => p.Item2 != null).ToList();
                var changes = parts.Select(p => new ScheduleEvent { GroupId = request.GroupId, Day = day, DayPart = p.Item1, TimeStart = p.Item2.StartTimeString, TimeEnd = p.Item2.EndTimeString });
                string info = changes.Select(c => Extra(store, child, c)).FirstOrDefault(i => i != null);
                if (parts.Count == 0)
                    return Json(Refused("Choose a day part"));
                if (info != null && request.AllowE == 0)
                    return Json(new SendRequestResponse { Success = true, Info = info });
                var answers = parts.Select(p => Request(store, child, request.GroupId, day, p.Item1, p.Item2.StartTimeString, p.Item2.EndTimeString, request.Comment, true)).ToList();
                return Json(answers.FirstOrDefault(a => !a.Success) ?? answers[0]);
            });

            organization.MapPost("parents/delete-request", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var child = ChildrenEndpoints.OwnChild(http, store, FormInt(form, "child_id"));
                var day = ParseDate(form["date"]);
                string dayPart = ParseDayPart(form["day_part"]);
                var record = store.Events.FirstOrDefault(e => e.ChildId == child?.Profile.Id && e.Day == day && e.DayPart == dayPart
                                                              && e.GroupId == FormInt(form, "group_id") && e.Status == SheduleStatus.Request);
                if (record == null)
                    return Json(new RemovePlacementResponse { Success = false, Errors = new List<ErrorItem> { new ErrorItem { Message = "No such request", Text = "No such request" } } });
                RemoveRequest(store, record);
                return Json(new RemovePlacementResponse { Success = true });
            });
        }

        private static T ToEvent<T>(Store store, EventRecord record) where T : ScheduleEvent, new()
        {
            var group = store.Groups.First(g => g.Id == record.GroupId);
            var child = Child(store, record);
            var budget = Budget(store, child.TrajectId);
            var times = new NewPlacementGroupModel.DayPartTime { StartTimeString = record.TimeStart, EndTimeString = record.TimeEnd };
            bool morning = record.DayPart == "morning";
            return new T
            {
                Id = record.Id, GroupId = group.Id, GroupName = group.Name, RouteId = child.TrajectId, IsRoute = record.Status != SheduleStatus.Request,
                Date = record.Date, Day = record.Day, DayPart = record.DayPart, PartDay = morning ? DayPart.Morning : DayPart.Afternoon,
                TimeStart = record.TimeStart, TimeEnd = record.TimeEnd, TimeRange = $"{record.TimeStart} - {record.TimeEnd}",
                Status = record.Status, Type = KindOf(record.Status), Comment = record.Comment, TypeOfCare = child.Profile.TypeOfCare, IndicatorColor = ColorOf(record.Status),
                Description = store.DayStatuses.FirstOrDefault(s => s.TrajectId == child.TrajectId && s.Day == record.Day && s.DayPart == record.DayPart)?.Description,
                MorningTime = morning ? times : null, AfternoonTime = morning ? null : times, SiblingsIds = new List<int> { record.ChildId },
                FlexBudget = budget.Flex, AbsenceBudget = budget.Absence, VacationBudget = budget.Vacation
            };
        }

        private static EventType KindOf(SheduleStatus status)
        {
            return status switch
            {
                SheduleStatus.Work => EventType.CareMoments,
                SheduleStatus.Request => EventType.PlacementRequest,
                SheduleStatus.Sick => EventType.Sickness,
                SheduleStatus.Absent or SheduleStatus.Holidays => EventType.CancelledCare,
                _ => EventType.None
            };
        }

        /// <summary>
        /// The dot the calendar shows for the event: expected green, requested orange, cancelled red.
        /// </summary>
        private static string ColorOf(SheduleStatus status)
        {
            return status switch
            {
                SheduleStatus.Work => "#7ED321",
                SheduleStatus.Request => "#F5A623",
                SheduleStatus.Sick or SheduleStatus.Absent or SheduleStatus.Holidays => "#D0021B",
                _ => "#9B9B9B"
            };
        }

        private static ChildRecord Child(Store store, EventRecord record)
        {
            return store.Children.First(c => c.Profile.Id == record.ChildId);
        }

        private static EventRecord OwnEvent(HttpContext http, Store store, int id)
        {
            var children = store.ChildrenOf(Session(http), OrganizationId(http));
            return store.Events.FirstOrDefault(e => e.Id == id && children.Any(c => c.Profile.Id == e.ChildId));
        }

        private static bool Closed(Store store, ChildRecord child, DateTime day, string dayPart)
        {
            return store.DayStatuses.Any(s => s.TrajectId == child.TrajectId && s.Day == day && s.DayPart == dayPart
                                              && (s.Status == ScheduleDayStatus.Closed || s.Status == ScheduleDayStatus.Holiday));
        }

        private static BudgetRecord Budget(Store store, int trajectId)
        {
            var budget = store.Budgets.FirstOrDefault(b => b.TrajectId == trajectId);
            if (budget == null)
                store.Budgets.Add(budget = new BudgetRecord { TrajectId = trajectId, Flex = "0:00", Absence = "0:00", Vacation = "0:00" });
            return budget;
        }

        private static TimeSpan Hours(string budget)
        {
            var parts = (budget ?? "0").Split(':');
            return TimeSpan.FromHours(int.Parse(parts[0])) + TimeSpan.FromMinutes(parts.Length > 1 ? int.Parse(parts[1]) : 0);
        }

        private static string Hours(TimeSpan budget)
        {
            return $"{(int)budget.TotalHours}:{budget.Minutes:00}";
        }

        /// <summary>
        /// "hh:mm" of the time text the app sends ("8:00", "08:00:00"), or the fallback.
        /// </summary>
        private static string Time(string text, string fallback)
        {
            return TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var time) ? time.ToString(@"hh\:mm") : fallback;
        }

        private static TimeSpan Length(string start, string end)
        {
            return TimeSpan.Parse(end, CultureInfo.InvariantCulture) - TimeSpan.Parse(start, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// What a new request of the change needs the parent to allow (a place over the group's
        /// places, hours over the flex budget), or null.
        /// </summary>
        private static string Extra(Store store, ChildRecord child, ScheduleEvent change, EventRecord changed = null)
        {
            var group = store.Groups.FirstOrDefault(g => g.Id == change.GroupId);
            if (group == null)
                return null;
            var day = change.Day != default ? change.Day.Date : ParseDate(change.Date);
            string dayPart = change.PartDay != DayPart.None ? change.PartDay.ToString().ToLowerInvariant() : ParseDayPart(change.DayPart);
            var times = group.Times(dayPart);
            if (store.Events.Count(e => e != changed && e.GroupId == group.Id && e.Day == day && e.DayPart == dayPart
                                        && (e.Status == SheduleStatus.Work || e.Status == SheduleStatus.Request)) >= group.Places)
                return $"{group.Name} is full on {day:dd-MM-yyyy}. Send the request for an extra place?";
            var flex = Hours(Budget(store, child.TrajectId).Flex) + (changed == null ? TimeSpan.Zero : Length(changed.TimeStart, changed.TimeEnd));
            if (Length(Time(change.TimeStart, times.StartTimeString), Time(change.TimeEnd, times.EndTimeString)) > flex)
                return "The request takes more hours than your flex budget has. Send it anyway?";
            return null;
        }

        /// <summary>
        /// Asks a day part in a group for the child (or changes the request of that day part); its
        /// hours come off the flex budget.
        /// </summary>
        private static SendRequestResponse Request(Store store, ChildRecord child, int groupId, DateTime day, string dayPart, string start, string end, string comment, bool allowExtra)
        {
            var group = store.Groups.FirstOrDefault(g => g.Id == groupId && g.OrganizationId == child.OrganizationId);
            var existing = store.Events.FirstOrDefault(e => e.ChildId == child.Profile.Id && e.Day == day && e.DayPart == dayPart);
            if (group == null)
                return Refused("No such group");
            if (day < DateTime.Today)
                return Refused("Past days cannot be requested");
            if (Closed(store, child, day, dayPart))
                return Refused("The location is closed then");
            if (existing?.Status == SheduleStatus.Work)
                return Refused("This day part is already planned");
            var request = existing?.Status == SheduleStatus.Request ? existing : null;
            var times = group.Times(dayPart);
            var change = new ScheduleEvent { GroupId = groupId, Day = day, DayPart = dayPart, TimeStart = start, TimeEnd = end };
            string info = Extra(store, child, change, request);
            if (info != null && !allowExtra)
                return new SendRequestResponse { Success = true, Info = info };
            if (request != null)
                Refund(store, request);
            var record = existing ?? new EventRecord { Id = Store.NextId(store.Events.Select(e => e.Id)), ChildId = child.Profile.Id, Date = day.ToString("yyyy-MM-dd"), DayPart = dayPart };
            record.GroupId = groupId;
            record.TimeStart = Time(start, times.StartTimeString);
            record.TimeEnd = Time(end, times.EndTimeString);
            record.Status = SheduleStatus.Request;
            record.Comment = comment;
            if (existing == null)
                store.Events.Add(record);
            var budget = Budget(store, child.TrajectId);
            var left = Hours(budget.Flex) - Length(record.TimeStart, record.TimeEnd);
            budget.Flex = Hours(left < TimeSpan.Zero ? TimeSpan.Zero : left);
            return new SendRequestResponse { Success = true, Message = "The request has been sent" };
        }

        private static SendRequestResponse Refused(string message)
        {
            return new SendRequestResponse { Success = false, Message = message, Errors = new List<ErrorItem> { new ErrorItem { Message = message, Text = message } } };
        }

        private static void RemoveRequest(Store store, EventRecord record)
        {
            store.Events.Remove(record);
            Refund(store, record);
        }

        /// <summary>
        /// The request's hours go back to the flex budget.
        /// </summary>
        private static void Refund(Store store, EventRecord record)
        {
            var budget = Budget(store, Child(store, record).TrajectId);
            budget.Flex = Hours(Hours(budget.Flex) + Length(record.TimeStart, record.TimeEnd));
        }

        /// <summary>
        /// Applies a change to an event: removed (a request goes, care is called off), or new
        /// times, group or status.
        /// </summary>
        private static string Change(Store store, EventRecord record, ScheduleEvent change)
        {
            if (record == null)
                return "No such day part";
            if (record.Day < DateTime.Today)
                return "Past days cannot be changed";
            if (change.Action == Actions.Remove)
            {
                if (record.Status == SheduleStatus.Request)
                    RemoveRequest(store, record);
                else
                    record.Status = SheduleStatus.Absent;
                return null;
            }
            var group = store.Groups.FirstOrDefault(g => g.Id == change.GroupId);
            if (group != null && group.OrganizationId == Child(store, record).OrganizationId)
                record.GroupId = group.Id;
            // The day part's time the parent edited, else the start/end text.
            var times = record.DayPart == "morning" ? change.MorningTime : change.AfternoonTime;
            record.TimeStart = Time(times?.StartTimeString ?? change.TimeStart, record.TimeStart);
            record.TimeEnd = Time(times?.EndTimeString ?? change.TimeEnd, record.TimeEnd);
            if (change.SelectedStatus != SheduleStatus.None)
                record.Status = change.SelectedStatus;
            if (change.Comment != null)
                record.Comment = change.Comment;
            return null;
        }
    }
}
