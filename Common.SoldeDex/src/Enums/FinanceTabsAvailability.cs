using System;

namespace Common.SoldeDex.Enums
{
    /// <summary>
    /// The finance tabs an organisation allows; combined with | and tested with HasFlag.
    /// </summary>
    [Flags]
    public enum FinanceTabsAvailability
    {
        None = 0,
        Invoices = 1,
        YearlyReports = 2
    }
}
