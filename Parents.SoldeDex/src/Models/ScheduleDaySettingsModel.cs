/*
 * Describes how one calendar day is shown: its date, day part, border colours, text colour, status
 * and flags for events, grouping and selection. It implements the calendar's IDayModel interface.
 */
using System;
using System.Collections.Generic;
using Common.SoldeDex.Controls.Calendar.Interfaces;
using Parents.SoldeDex.Communication.Enums;
using Xamarin.Forms;

namespace Parents.SoldeDex.Models
{
    public class ScheduleDaySettingsModel : IDayModel
    {
        public DateTime Date { get; set; }

        public string DayPart { get; set; }

        /// <summary>
        /// A list is used so that one day can have several border colours.
        /// </summary>
        public List<Color> BorderColors { get; set; }

        public Color TextColor { get; set; }

        public bool IsEventsAvailable { get; set; }

        public bool IsGrouped { get; set; }

        public string Description { get; set; }

        public ScheduleDayStatus Status { get; set; }

        public bool IsInsideSelection { get; set; }
    }
}
