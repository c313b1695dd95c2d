using System;

namespace Common.SoldeDex.Controls.Calendar.Models
{
    /// <summary>
    /// A selected range of days; a default date means that end is not chosen yet.
    /// </summary>
    public struct Period
    {
        public DateTime FirstDate { get; set; }

        public DateTime LastDate { get; set; }
    }
}
