using Common.SoldeDex.Controls.Calendar.Enums;

namespace Common.SoldeDex.Controls.Calendar.Models
{
    /// <summary>
    /// One outline of a day: its shape and, for a dashed line, the dash intervals.
    /// </summary>
    public class Border
    {
        public DayBorderType BorderType { get; set; }

        public float[] Dash { get; set; }

        public override bool Equals(object obj)
        {
            return obj is Border other && other.BorderType == BorderType && Equals(other.Dash, Dash);
        }

        public override int GetHashCode()
        {
            return (int)BorderType;
        }
    }
}
