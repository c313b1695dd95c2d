/*
 * Supplies the JSON that seeds the server's Store for schedule tests: one organization that allows
 * schedule employees, one parent who has already agreed to the disclaimer, two children on
 * different trajects, two groups with their own day-part hours, five events, one closed-day status
 * and one budget.
 */
using System;

namespace App.Tests
{
    /// <summary>
    /// Anna's children Lotte and Daan in De Regenboog: Lotte is expected on Monday mornings in
    /// the Zonnetjes, is sick tomorrow morning, has a care moment tomorrow afternoon (as has Daan), a request in the full Maantjes the day after and a closed day in a week.
    /// </summary>
    public static class ScheduleData
    {
        /// <summary>
        /// Event dates are written as offsets such as "+1" rather than as calendar dates. Each
        /// event's start and end match its group's day part; for example, group 2's afternoon runs
        /// from 12:30 to 17:30. Group 2 has a single place, and event 3 already gives it to child
        /// 105 on the "+2" afternoon, the same slot that event 4 asks for child 101. The day status
        /// and the budget both carry traject_id 1, so they apply to child 101 only; child 105
        /// (traject 5) has no placements and no budget.
        /// </summary>
        public static readonly string Json = @"{
  ""organizations"": [ { ""id"": 1, ""name"": ""De Regenboog"", ""city"": ""Utrecht"", ""is_allowed_schedule_employees"": true } ],
  ""parents"": [
    { ""password"": ""secret1"", ""organization_ids"": [ 1 ], ""agreed_disclaimers"": [ 1 ],
      ""profile"": { ""id"": 11, ""email"": ""anna@example.org"", ""first_name"": ""Anna"", ""last_name"": ""Jansen"" } }
  ],
  ""children"": [
    { ""parent_ids"": [ 11 ], ""organization_id"": 1, ""traject_id"": 1, ""profile"": { ""id"": 101, ""first_name"": ""Lotte"", ""last_name"": ""Jansen"" },
      ""placements"": [ { ""group_id"": 1, ""weekday"": ""monday"", ""day_part"": ""morning"" } ] },
    { ""parent_ids"": [ 11 ], ""organization_id"": 1, ""traject_id"": 5, ""profile"": { ""id"": 105, ""first_name"": ""Daan"", ""last_name"": ""Jansen"" } }
  ],
  ""groups"": [
    { ""id"": 1, ""organization_id"": 1, ""name"": ""Zonnetjes"", ""places"": 12, ""morning"": { ""start"": ""08:00"", ""end"": ""13:00"" },
      ""afternoon"": { ""start"": ""13:00"", ""end"": ""18:00"" }, ""employees"": [ { ""full_name"": ""Sanne de Boer"" } ] },
    { ""id"": 2, ""organization_id"": 1, ""name"": ""Maantjes"", ""places"": 1, ""morning"": { ""start"": ""08:30"", ""end"": ""12:30"" },
      ""afternoon"": { ""start"": ""12:30"", ""end"": ""17:30"" } }
  ],
  ""events"": [
    { ""id"": 1, ""child_id"": 101, ""group_id"": 1, ""date"": ""+1"", ""day_part"": ""afternoon"", ""time_start"": ""13:00"", ""time_end"": ""18:00"", ""status"": 7 },
    { ""id"": 2, ""child_id"": 105, ""group_id"": 1, ""date"": ""+1"", ""day_part"": ""afternoon"", ""time_start"": ""13:00"", ""time_end"": ""18:00"", ""status"": 7 },
    { ""id"": 3, ""child_id"": 105, ""group_id"": 2, ""date"": ""+2"", ""day_part"": ""afternoon"", ""time_start"": ""12:30"", ""time_end"": ""17:30"", ""status"": 7 },
    { ""id"": 4, ""child_id"": 101, ""group_id"": 2, ""date"": ""+2"", ""day_part"": ""afternoon"", ""time_start"": ""12:30"", ""time_end"": ""17:30"", ""status"": 4 },
    { ""id"": 5, ""child_id"": 101, ""group_id"": 1, ""date"": ""+1"", ""day_part"": ""morning"", ""time_start"": ""08:00"", ""time_end"": ""13:00"", ""status"": 2 }
  ],
  ""day_statuses"": [
    { ""date"": ""+7"", ""day_part"": ""morning"", ""traject_id"": 1, ""description"": ""Closed for a training day"", ""status"": 4 }
  ],
  ""budgets"": [ { ""traject_id"": 1, ""flex"": ""10:00"", ""absence"": ""5:00"", ""vacation"": ""40:00"" } ],
  ""salutations"": [ { ""id"": 1, ""name"": ""Mr."" } ]
}";
    }
}
