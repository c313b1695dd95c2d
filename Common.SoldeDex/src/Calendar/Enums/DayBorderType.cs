namespace Common.SoldeDex.Controls.Calendar.Enums
{
    /// <summary>
    /// The piece of an outline a day draws: a whole ring, or the start, middle or end of an
    /// outline running over several days.
    /// </summary>
    public enum DayBorderType
    {
        Started,
        Continued,
        Finished,
        StartedAndFinished
    }
}
