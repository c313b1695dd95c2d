/*
 * Maps a list of schedule events plus an integer flag to the JSON keys "events" and "allow_e" for
 * a request body.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Parents.SoldeDex.Communication.Models
{
    public class ManageEventsRequest
    {
        [JsonProperty(PropertyName = "events")]
        public List<ScheduleEvent> Events { get; set; }
        [JsonProperty(PropertyName = "allow_e")]
        public int AllowExtra { get; set; }
    }

}
