/*
 * Declares the bodies the app serialises for its schedule, additional info and report calls, plus
 * the photo upload request. Classes marked with SnakeCaseNamingStrategy write keys such as
 * group_id and day_part. DeviceInfo has no such mark, so Newtonsoft writes its property names as
 * declared.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Parents.SoldeDex.Communication.Models
{
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class WholeDayRequestModel
    {
        public int GroupId { get; set; }
        /// <summary>
        /// Written as traject_id, the same key that Group reads into RouteId.
        /// </summary>
        public int TrajectId { get; set; }
        public int ChildId { get; set; }
        /// <summary>
        /// Date is text, so its format is whatever the caller builds; nothing here checks it.
        /// </summary>
        public string Date { get; set; }
        /// <summary>
        /// An int, not a bool, so the flag goes out as a number.
        /// </summary>
        public int AllowE { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Both day parts use NewPlacementGroupModel.DayPartTime, the type whose StartTime and
        /// EndTime ScheduleEvent formats.
        /// </summary>
        public NewPlacementGroupModel.DayPartTime Morning { get; set; }
        public NewPlacementGroupModel.DayPartTime Afternoon { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class GetSiblingsGroupsPayload
    {
        public string Date { get; set; }
        public string DayPart { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class GetEmployeesSchedulePayload
    {
        /// <summary>
        /// Written as a JSON array of numbers, so one call can ask about several groups.
        /// </summary>
        public List<int> GroupIds { get; set; }
        public string Date { get; set; }
        public string DayPart { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class UpdateAdditionalInfoPayload
    {
        /// <summary>
        /// Sent as a JSON array of ids.
        /// </summary>
        public List<int> AvailableInfoIds { get; set; }
    }

    /// <summary>
    /// A problem report sent from the app, with the organisation, user and device it came from.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class SendReportRequest
    {
        public string AppName { get; set; }
        public string OrganizationUrl { get; set; }
        public int OrganizationId { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// Reuses the inbox Photo type, so each entry carries an id and a path.
        /// </summary>
        public List<Photo> Photos { get; set; }
        public string Report { get; set; }
        public string AppVersion { get; set; }
        public string DeviceModel { get; set; }
        public string OS { get; set; }
        public string OSVersion { get; set; }
    }

    /// <summary>
    /// The device a problem report comes from.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// The same three names and types as the last three properties of SendReportRequest.
        /// </summary>
        public string DeviceModel { get; set; }
        public string OS { get; set; }
        public string OSVersion { get; set; }
    }

    /// <summary>
    /// Each public property names a file in local storage that is uploaded as one part.
    /// </summary>
    public class UploadPhotoRequest
    {
        public UploadPhotoRequest(string photoPath)
        {
            Photo = photoPath;
        }

        /// <summary>
        /// The explicit name fixes the key as photo. The getter-only property is set once, in the
        /// constructor, and can't change afterwards.
        /// </summary>
        [JsonProperty("photo")]
        public string Photo { get; }
    }
}
