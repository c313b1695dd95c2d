namespace Parents.SoldeDex.Managers
{
    public class TimerManager : BaseManager
    {
        /// <summary>
        /// Cleared when the log-in screen is built.
        /// </summary>
        public static bool IsLogin { get; set; }
    }
}
