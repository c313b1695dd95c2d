/*
 * Declares the inbox models that Newtonsoft.Json reads: messages, comments from parents and from
 * employees, photos, recipient groups, and the answers that wrap them. Items use snake_case keys
 * such as sending_date. The list answers extend ResponseBase, while GetMessageResponse does not,
 * so a single-message answer carries no success flag or errors.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Parents.SoldeDex.Communication.Models
{
    /// <summary>
    /// A message of the parent's inbox. Data holds a JSON object whose keys depend on Type.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class MessageItem : IModelBase
    {
        public int Id { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Newtonsoft reads the enum from its number or from a text that matches a member name.
        /// </summary>
        public MessageType Type { get; set; }
        public DateTime SendingDate { get; set; }
        public bool IsViewed { get; set; }
        public string Group { get; set; }
        /// <summary>
        /// The children a message concerns, each as a full UserModel.
        /// </summary>
        public List<UserModel> Children { get; set; }
        /// <summary>
        /// Kept as raw text, so whoever reads it has to parse the JSON again.
        /// </summary>
        public string Data { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ParentsComment : IModelBase
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public string ParentFullName { get; set; }
        public DateTime SendingDate { get; set; }
        /// <summary>
        /// An int here, unlike MessageItem's bool IsViewed, so the 0 or 1 from the JSON is kept as
        /// a number.
        /// </summary>
        public int IsViewed { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class EmployeesComment : IModelBase
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public string EmployeeFullName { get; set; }
        public DateTime SendingDate { get; set; }
        /// <summary>
        /// Also an int, read the same way as in ParentsComment.
        /// </summary>
        public int IsViewed { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class Photo
    {
        public int Id { get; set; }
        /// <summary>
        /// The same Photo type is the element of SendReportRequest.Photos.
        /// </summary>
        public string Path { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class GroupRecipientModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class GetParentsMessagesResponse : ResponseBase
    {
        public List<MessageItem> Messages { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class GetMessageResponse
    {
        public MessageItem Message { get; set; }
    }

    public class GetGroupsRecipientsResponse : ResponseBase
    {
        public List<GroupRecipientModel> PossibleGroups { get; set; }
    }

    public class GetBadgesResponse : ResponseBase
    {
        /// <summary>
        /// Maps each key, as the server names it, to a count. A key the server leaves out is
        /// absent, and the indexer throws on it, so lookups need TryGetValue.
        /// </summary>
        public Dictionary<string, int> Counters { get; set; }
    }
}
