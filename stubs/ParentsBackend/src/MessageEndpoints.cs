// Stand-in for the app's server: an organisation server's message calls (the parent's inbox by
// type and page, comments, read state, badges, new messages, removal).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.Communication.Models;
using static ParentsBackend.Backend;

namespace ParentsBackend
{
    public static class MessageEndpoints
    {
        private const int PageSize = 10;

        public static void Map(RouteGroupBuilder organization)
        {
            // The inbox, newest first, of the types asked for (none or -1: all).
            organization.MapPost("parents/get-messages/{parentId:int}", async (int parentId, int? page, HttpContext http, Store store) =>
            {
                var body = await ReadJson<JObject>(http.Request);
                if (Session(http).Profile.Id != parentId)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var types = body?["types"]?.Type == JTokenType.Array ? body["types"].ToObject<List<int>>() : new List<int>();
                var messages = Inbox(http, store).Where(m => types.Count == 0 || types.Contains(-1) || types.Contains((int)m.Type))
                    .OrderByDescending(m => m.SendingDate).Skip((Math.Max(page ?? 1, 1) - 1) * PageSize).Take(PageSize);
                return Json(new GetParentsMessagesResponse { Success = true, Messages = messages.Select(m => Item(http, store, m)).ToList() });
            });

            organization.MapGet("parents/get-message/{id:int}", (int id, HttpContext http, Store store) =>
            {
                var message = Inbox(http, store).FirstOrDefault(m => m.Id == id);
                return message == null ? Error(HttpStatusCode.NotFound, "No such message") : Json(new GetMessageResponse { Message = Item(http, store, message) });
            });

            organization.MapPost("parents/send-comment", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var parent = Session(http).Profile;
                var message = Inbox(http, store).FirstOrDefault(m => m.Id == FormInt(form, "message_id"));
                if (message == null || FormInt(form, "sender_id") != parent.Id)
                    return Error(HttpStatusCode.NotFound, "No such message");
                if (string.IsNullOrWhiteSpace(form["text"]))
                    return Json(new SendRequestResponse { Success = false, Message = "The comment is empty" });
                message.Comments.Add(new CommentRecord
                {
                    Id = Store.NextId(store.Messages.SelectMany(m => m.Comments).Select(c => c.Id)), AuthorId = parent.Id, AuthorName = FullName(parent),
                    Text = form["text"], SendingDate = DateTime.Now, ViewedBy = { parent.Id }
                });
                return Json(new SendRequestResponse { Success = true });
            });

            organization.MapPost("parents/set-message-viewed", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                int parentId = Session(http).Profile.Id;
                var message = Inbox(http, store).FirstOrDefault(m => m.Id == FormInt(form, "message_id"));
                if (message == null || FormInt(form, "viewer_id") != parentId)
                    return Error(HttpStatusCode.NotFound, "No such message");
                if (!message.ViewedBy.Contains(parentId))
                    message.ViewedBy.Add(parentId);
                return Json(new SendRequestResponse { Success = true });
            });

            organization.MapGet("parents/comment-viewed/{id:int}", (int id, HttpContext http, Store store) =>
            {
                int parentId = Session(http).Profile.Id;
                var message = Inbox(http, store).FirstOrDefault(m => m.Id == id);
                if (message == null)
                    return Error(HttpStatusCode.NotFound, "No such message");
                foreach (var comment in message.Comments.Where(c => !c.ViewedBy.Contains(parentId)))
                    comment.ViewedBy.Add(parentId);
                return Json(new SendRequestResponse { Success = true });
            });

            organization.MapGet("parents/get-groups-message-recipients", (int child_id, HttpContext http, Store store) =>
            {
                var child = ChildrenEndpoints.OwnChild(http, store, child_id);
                return child == null
                    ? Error(HttpStatusCode.NotFound, "No such child")
                    : Json(new GetGroupsRecipientsResponse { Success = true, PossibleGroups = Recipients(store, child) });
            });

            // A message of the parent about a child to the child's groups; the child's parents
            // get it.
            organization.MapPost("parents/save-message", async (HttpContext http, Store store) =>
            {
                var form = await http.Request.ReadFormAsync();
                var parent = Session(http).Profile;
                var child = ChildrenEndpoints.OwnChild(http, store, FormInt(form, "child_id"));
                if (child == null || FormInt(form, "parent_id") != parent.Id)
                    return Error(HttpStatusCode.NotFound, "No such child");
                if (!store.Organizations.First(o => o.Id == OrganizationId(http)).MessagingAllowed)
                    return Json(new SendRequestResponse { Success = false, Message = "Messages are not allowed" });
                List<int> ids;
                try
                {
                    ids = JArray.Parse(form["recipients"].ToString()).ToObject<List<int>>();
                }
                catch (Exception)
                {
                    ids = new List<int>();
                }
                var groups = Recipients(store, child).Where(g => ids.Contains(g.Id)).ToList();
                if (groups.Count == 0 || string.IsNullOrWhiteSpace(form["text"]))
                    return Json(new SendRequestResponse { Success = false, Message = "Choose a group and write a text" });
                store.Messages.Add(new MessageRecord
                {
                    Id = Store.NextId(store.Messages.Select(m => m.Id)), OrganizationId = OrganizationId(http), ParentIds = child.ParentIds.ToList(),
                    Type = MessageType.ParentMessage, Text = form["text"], SendingDate = DateTime.Now, GroupId = groups[0].Id,
                    Group = string.Join(", ", groups.Select(g => g.Name)), ChildIds = { child.Profile.Id }, AuthorId = parent.Id, ViewedBy = { parent.Id }
                });
                return Json(new SendRequestResponse { Success = true });
            });

            organization.MapGet("parents/get-count-unread-messages/{parentId:int}", (int parentId, HttpContext http, Store store) =>
                Session(http).Profile.Id != parentId
                    ? Error(HttpStatusCode.Forbidden, "Not your account")
                    : Json(new GetCountResponse { Success = true, Count = Inbox(http, store).Count(m => !m.ViewedBy.Contains(parentId)) }));

            organization.MapGet("parents/get-badges/{parentId:int}", (int parentId, HttpContext http, Store store) =>
            {
                if (Session(http).Profile.Id != parentId)
                    return Error(HttpStatusCode.Forbidden, "Not your account");
                var inbox = Inbox(http, store);
                int messages = inbox.Count(m => !m.ViewedBy.Contains(parentId));
                int comments = inbox.SelectMany(m => m.Comments).Count(c => !c.ViewedBy.Contains(parentId));
                return Json(new GetBadgesResponse
                {
                    Success = true,
                    Counters = new Dictionary<string, int> { { "total", messages + comments }, { "messages", messages }, { "comments", comments } }
                });
            });

            organization.MapGet("parent/check-messaging-permission/{organizationId:int}", (int organizationId, HttpContext http, Store store) =>
            {
                bool allowed = organizationId == OrganizationId(http) && store.Organizations.First(o => o.Id == organizationId).MessagingAllowed;
                return Json(new SendRequestResponse { Success = allowed, Message = allowed ? null : "Messages are not allowed" });
            });

            // The message leaves the parent's inbox, and the store when no parent has it.
            organization.MapPost("parents/message/remove/{id:int}", (int id, HttpContext http, Store store) =>
            {
                int parentId = Session(http).Profile.Id;
                var message = Inbox(http, store).FirstOrDefault(m => m.Id == id);
                if (message == null)
                    return Error(HttpStatusCode.NotFound, "No such message");
                message.ParentIds.Remove(parentId);
                if (message.ParentIds.Count == 0)
                    store.Messages.Remove(message);
                return Json(new ResponseBase { Success = true, Message = "The message has been deleted" });
            });
        }

        private static List<MessageRecord> Inbox(HttpContext http, Store store)
        {
            int parentId = Session(http).Profile.Id;
            return store.Messages.Where(m => m.ParentIds.Contains(parentId) && m.OrganizationId == OrganizationId(http)).ToList();
        }

        /// <summary>
        /// The groups the child is placed in.
        /// </summary>
        private static List<GroupRecipientModel> Recipients(Store store, ChildRecord child)
        {
            var ids = store.Events.Where(e => e.ChildId == child.Profile.Id).Select(e => e.GroupId).Concat(child.Placements.Select(p => p.GroupId)).Distinct();
            return store.Groups.Where(g => ids.Contains(g.Id)).Select(g => new GroupRecipientModel { Id = g.Id, Name = g.Name }).ToList();
        }

        private static string FullName(UserModel user)
        {
            return string.Join(" ", new[] { user?.FirstName, user?.MiddleName, user?.LastName }.Where(n => !string.IsNullOrEmpty(n)));
        }

        /// <summary>
        /// The message as the app reads it; Data holds what its type shows.
        /// </summary>
        private static MessageItem Item(HttpContext http, Store store, MessageRecord message)
        {
            int parentId = Session(http).Profile.Id;
            var children = store.Children.Where(c => message.ChildIds.Contains(c.Profile.Id)).ToList();
            var placement = ParseDate(message.DatePlacement) is var day && day != DateTime.MinValue ? day : message.SendingDate.Date;
            var data = new JObject
            {
                ["group_id"] = message.GroupId,
                ["employee_fullname"] = message.EmployeeFullname,
                ["parent_fullname"] = FullName(store.Parents.FirstOrDefault(p => p.Profile.Id == message.AuthorId)?.Profile),
                ["photos"] = JArray.FromObject(message.Photos.Select(p => new Photo { Id = p.Id, Path = FileUrl(http.Request, p.Path) })),
                ["documents"] = JArray.FromObject(store.Documents.Where(d => message.DocumentIds.Contains(d.Id))
                    .Select(d => new DocumentModel { Id = d.Id, Name = d.Name, Path = FileUrl(http.Request, d.File) })),
                ["comments"] = new JArray(message.Comments.Select(c => new JObject
                {
                    ["id"] = c.Id, ["text"] = c.Text, ["parent_full_name"] = c.AuthorName, ["employee_full_name"] = c.AuthorName,
                    ["sending_date"] = c.SendingDate, ["is_viewed"] = c.ViewedBy.Contains(parentId) ? 1 : 0
                }))
            };
            if (children.Count > 0)
            {
                data["child_id"] = children[0].Profile.Id;
                data["child_fullname"] = FullName(children[0].Profile);
                data["week_number"] = ISOWeek.GetWeekOfYear(placement);
                data["year"] = ISOWeek.GetYear(placement);
                data["date_placement"] = placement;
            }
            return new MessageItem
            {
                Id = message.Id, Text = message.Text, Type = message.Type, SendingDate = message.SendingDate, Group = message.Group,
                IsViewed = message.ViewedBy.Contains(parentId), Children = children.Select(c => ChildrenEndpoints.Child(http, c)).ToList(),
                Data = data.ToString(Newtonsoft.Json.Formatting.None)
            };
        }
    }
}
