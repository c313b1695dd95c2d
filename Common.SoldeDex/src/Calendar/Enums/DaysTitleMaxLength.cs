namespace Common.SoldeDex.Controls.Calendar.Enums
{
    /// <summary>
    /// How many letters of a week day's name its column title shows.
    /// </summary>
    public enum DaysTitleMaxLength
    {
        One = 1,
        Two = 2,
        Three = 3
    }
}
