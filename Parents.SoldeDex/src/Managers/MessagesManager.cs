/*
 * Handles message-related signals by calling NannyService in BeforeMainEntry listeners and writing
 * the results back onto each signal for its sender to read. Message lists, paging and push
 * openings all turn a raw MessageItem into a view model through CreateMessage, which parses the
 * item's JSON Data and fills a GroupMessageViewModel according to the message type. Badge counters
 * are also copied onto the shell view model when the current binding context is AppShellViewModel.
 * A push opening fetches a single message and then switches to the main thread to open the
 * matching details page, handing it the parsed message through RefreshDataService. Errors from
 * deleting a message are sent to TrackingService instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.SoldeDex.Services;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.ViewModels.Entities;
using Xamarin.Forms;

namespace Parents.SoldeDex.Managers
{
    public class MessagesManager : BaseManager
    {
        public bool MessagingPermission { get; set; }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnGetParentsMessages(GetParentsMessagesSignal signal)
        {
            // Each filter is sent as the int value of its Type; an empty Filters collection
            // produces an empty list.
            var filters = new List<int>();
            foreach (var filter in signal.Filters)
            {
                filters.Add(((int) filter.Type));
            }
            // The first load always asks for page 1; OnLoadMoreMessages requests the later pages.
            var model = NannyService.GetParentsMessages(signal.ParentId, filters, 1);
            foreach (var message in model.Messages)
            {
                // Parsed messages are appended to signal.Messages, so anything the signal already
                // held stays in front of them.
                signal.Messages.Add(CreateMessage(message));
            }
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnSendComment(SendCommentSignal signal)
        {
            NannyService.SendComment(signal.MessageId, signal.ParentId, signal.Text, signal.SendingDate);
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnViewMessageByParent(ViewMessageByParentSignal signal)
        {
            var model = NannyService.SetMessageViewed(signal.MessageId, signal.ParentId);
            signal.Success = model.Success;
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnGetGroupsRecipients(GetGroupsRecipientsSignal signal)
        {
            var model = NannyService.GetGroupsMessageRecipients(signal.ChildId);
            signal.Recipients = model.PossibleGroups;
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnSendMessage(SendMessageSignal signal)
        {
            // The service takes the recipients as a JSON string, so the list is serialized here
            // first.
            var recipients = JsonConvert.SerializeObject(signal.Recipients);
            var model = NannyService.SendMessage(signal.ParentId, recipients, signal.ChildId, signal.Text);

            signal.Success = model.Success;
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnViewCommentsByParent(ViewCommentsByParentSignal signal)
        {
            var model = NannyService.ViewCommentsByParent(signal.MessageId);
            signal.Success = model.Success;
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnLoadMoreMessages(LoadMoreMessagesSignal signal)
        {
            var filters = new List<int>();
            foreach (var filter in signal.Filters)
            {
                filters.Add(((int) filter.Type));
            }
            // Same conversion as the first load, but it uses signal.Page and again appends to
            // signal.Messages.
            var model = NannyService.GetParentsMessages(signal.ParentId, filters, signal.Page);
            foreach (var message in model.Messages)
            {
                signal.Messages.Add(CreateMessage(message));
            }
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnGetDocuments(GetDocumentsSignal signal)
        {
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnGetBadges(GetBadgesSignal signal)
        {
            var model = NannyService.GetBadges(signal.ParentId);
            signal.Counters = model.Counters;
            // The "as" cast gives null when the binding context is some other type; in that case
            // the counters are set only on the signal.
            var shell = NavigationService.GetInstance().GetCurrentNavigationBindingContext() as AppShellViewModel;
            if (shell != null)
            {
                shell.Badges = signal.Counters;
            }
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnPushMessageDetailsView(PushMessageDetailsViewSignal signal)
        {
            var model = NannyService.GetMessage(signal.MessageId);
            var message = model.Message;
            var parsedMessage = CreateMessage(message);

            // The network call above runs on the calling thread, and only the navigation is moved
            // onto the UI thread. A message of an unknown type parses to a plain
            // BaseMessageItemViewModel and opens no page.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (parsedMessage is GroupMessageViewModel groupMessage)
                {
                    // Administration messages get their own details page, while Group, Parent and
                    // Request messages share MessageDetailsView. The target page receives the
                    // message through Refresh right after navigation starts, without awaiting it.
                    if (groupMessage.Type != MessageType.Administration)
                    {
                        NavigationService.GetInstance().GoToAsync("/MessageDetailsView");
                        RefreshDataService.Instance.Refresh<Interfaces.IMessageDetailsPage>(null, groupMessage);
                    }
                    else
                    {
                        NavigationService.GetInstance().GoToAsync("/AdministrationMessageDetailsView");
                        RefreshDataService.Instance.Refresh<Interfaces.IAdministrationMessageDetailsPage>(null, groupMessage);
                    }
                }
                return;
            });
        }

        [SignalListener(ExecutionStage.OnFail, true)]
        private void PushMessageDetailsViewFail(PushMessageDetailsViewSignal signal)
        {
            
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnGetChildFromRequestMessage(GetChildFromRequestMessageSignal signal)
        {
            var model = NannyService.GetChild(signal.ChildId);
            // When the service returns no child, signal.Child keeps whatever value it already had.
            if (model.Child == null)
            {
                return;
            }
            signal.Child = new ChildEntityViewModel(model.Child);
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private void OnCheckMessagingPermission(CheckMessagingPermissionSignal signal)
        {
            var permission = NannyService.CheckMessagingPermission(signal.OrganizationId);
            // Permission is read from the response's Success flag.
            signal.Permission = permission.Success;
        }

        [SignalListener(ExecutionStage.BeforeMainEntry)]
        private async void OnDeleteMessage(DeleteMessageSignal signal)
        {
            try
            {
                // If DeleteMessage throws, Success and ResponseMessage keep their earlier values,
                // and the error is tracked along with them.
                var model = NannyService.DeleteMessage(signal.MessageId);
                signal.ResponseMessage = model.Message;
                signal.Success = model.Success;
            }
            catch (Exception ex)
            {
                TrackingService.Instance.TrackError(ex, new Dictionary<string, string>
                {
                    {"Message id: ", signal.MessageId.ToString()},
                    {"Response message: ", signal.ResponseMessage},
                });
            }
        }

        public BaseMessageItemViewModel CreateMessage(MessageItem message)
        {
            // JObject.Parse runs before the type switch, so Data has to be a JSON object for every
            // message type, including ones that fall to default.
            var data = JObject.Parse(message.Data);
            switch (message.Type)
            {
                // The four known types all build a GroupMessageViewModel and differ only in which
                // Data fields are read into it.
                case MessageType.Group:
                {
                    var groupMessageModel = new GroupMessageViewModel(message);
                    return ParseGroupMessageData(groupMessageModel, data);
                }
                case MessageType.Parent:
                {
                    var parentPersonalMessageModel = new GroupMessageViewModel(message);
                    return ParseParentMessageData(parentPersonalMessageModel, data);
                }
                case MessageType.Request:
                {
                    var requestMessageModel = new GroupMessageViewModel(message);
                    return ParseRequestMessageData(requestMessageModel, data);
                }
                case MessageType.Administration:
                {
                    var administrationMessageModel = new GroupMessageViewModel(message);
                    return ParseAdministrationMessageData(administrationMessageModel, data);
                }
                default:
                {
                    return new BaseMessageItemViewModel(message);
                }
            }
        }

        private GroupMessageViewModel ParseGroupMessageData(GroupMessageViewModel groupMessage, JObject data)
        {
            var photos = data["photos"]?.ToObject<List<Photo>>();

            var comments = data["comments"]?.ToObject<List<ParentsComment>>();

            // When "group_id" is missing, GroupId is 0.
            var groupId = data["group_id"] != null ? data["group_id"].ToObject<int>() : 0;

            var fullName = data["employee_fullname"]?.ToObject<string>();

            var documents = data["documents"]?.ToObject<List<DocumentModel>>();

            // Missing comments or documents give empty lists rather than null, but Photos stays
            // null when "photos" is absent.
            groupMessage.Comments = new List<ParentsCommentViewModel>(comments?.Select(com => new ParentsCommentViewModel(com)) ?? Enumerable.Empty<ParentsCommentViewModel>());

            groupMessage.GroupId = groupId;

            groupMessage.Photos = photos;

            groupMessage.FullName = fullName;

            groupMessage.IsSended = true;

            groupMessage.Documents = new List<DocumentViewModel>(documents?.Select(doc => new DocumentViewModel(doc)) ?? Enumerable.Empty<DocumentViewModel>());

            return groupMessage;
        }

        private GroupMessageViewModel ParseParentMessageData(GroupMessageViewModel message, JObject data)
        {
            // Comments on parent messages come from employees, yet they are wrapped in the same
            // ParentsCommentViewModel as group comments.
            var comments = data["comments"]?.ToObject<List<EmployeesComment>>();
            var fullName = data["parent_fullname"]?.ToObject<string>();

            message.FullName = fullName;
            message.IsSended = true;
            message.Comments = new List<ParentsCommentViewModel>(comments?.Select(com => new ParentsCommentViewModel(com)) ?? Enumerable.Empty<ParentsCommentViewModel>());

            return message;
        }

        private GroupMessageViewModel ParseRequestMessageData(GroupMessageViewModel message, JObject data)
        {
            // Only "child_fullname" is optional here. If any of the other four keys is missing,
            // the indexer returns null and the ToObject call that follows throws.
            var childName = data["child_fullname"]?.ToObject<string>();
            var childId = data["child_id"].ToObject<int>();
            var week = data["week_number"].ToObject<int>();
            var year = data["year"].ToObject<int>();
            var datePlacement = data["date_placement"].ToObject<DateTime>();

            message.ChildFullName = childName;
            message.ChildId = childId;
            message.Week = week;
            message.Year = year;
            message.DatePlacement = datePlacement;

            return message;
        }

        private GroupMessageViewModel ParseAdministrationMessageData(GroupMessageViewModel message, JObject data)
        {
            // Administration messages carry only documents; no comments, photos or name are read
            // for them.
            var documents = data["documents"]?.ToObject<List<DocumentModel>>();

            message.Documents = new List<DocumentViewModel>(documents?.Select(doc => new DocumentViewModel(doc)) ?? Enumerable.Empty<DocumentViewModel>());

            return message;
        }
    }
}
