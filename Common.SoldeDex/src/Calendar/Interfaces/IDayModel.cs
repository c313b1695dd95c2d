using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Common.SoldeDex.Controls.Calendar.Interfaces
{
    /// <summary>
    /// Settings of one calendar day: its outline colours, its text colour (default: the
    /// calendar's), whether its events are shown and whether it is inside the current selection.
    /// </summary>
    public interface IDayModel
    {
        DateTime Date { get; }

        string DayPart { get; }

        List<Color> BorderColors { get; }

        Color TextColor { get; }

        bool IsEventsAvailable { get; }

        bool IsInsideSelection { get; set; }
    }
}
