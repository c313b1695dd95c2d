/*
 * Declares the integer-backed enumerations the communication layer uses for actions, menus, day
 * parts, events, gender, message filters and schedule states. Many members are aliases: a member
 * set to an earlier name shares that value, and the next unassigned member continues from the
 * alias, which is why several are set to "earlier + 1". In Actions, View = UpdateRequest + 1 gives
 * 4; without it, View would follow remove (2) and take 3, colliding with UpdateRequest. When two
 * names share a value, Enum.ToString may return either name.
 */
using Xamarin.CommunityToolkit.ObjectModel;

namespace Parents.SoldeDex.Communication.Enums
{
    public enum Actions
    {
        Ignore = 0,
        UpdateSchedule,
        Remove,
        UpdateRequest,
        None = Ignore,
        Removed = Remove,
        remove = Remove,
        View = UpdateRequest + 1,
        Add,
        Edit,
        edit = Edit,
        /// <summary>
        /// Confirm follows the alias edit (6), so it is 7.
        /// </summary>
        Confirm
    }

    public enum ChildProfileMenu
    {
        None = 0,
        Shedule,
        Profile,
        Gallery
    }

    public enum DayPart
    {
        None = 0,
        Morning,
        Afternoon,
        morning = Morning,
        afternoon = Afternoon
    }

    public enum DocumentsMenu
    {
        None = 0,
        Documents,
        Bookshelf
    }

    public enum EventType
    {
        None = 0,
        Unavailable,
        Request,
        Attended,
        Reserve,
        request = Request,
        CancelledCare = Reserve + 1,
        PlacementRequest,
        CareMoments,
        CareMoment = CareMoments,
        PreferredPlacement = CareMoments + 1,
        Sickness,
        // The manage-events screen names the kinds the server sends as another app did: its
        // change of place opens the unavailability popup, as sickness does for all children.
        NewPlacement = PlacementRequest,
        ChangeOfPlace = Sickness,
        Birthday = CareMoments,
        PlannedDay = CancelledCare,
        /// <summary>
        /// Holiday is 10; without the + 1 it would follow PlannedDay (5) and take 6, the value of
        /// PlacementRequest and NewPlacement.
        /// </summary>
        Holiday = Sickness + 1
    }

    public enum FinanceMenu
    {
        None = 0,
        Invoices,
        YearlyReports
    }

    public enum Gender
    {
        /// <summary>
        /// No member is named None, so default(Gender) is Male (0).
        /// </summary>
        Male,
        Female,
        NotSpecified,
        Unknown = NotSpecified
    }

    public enum MessagesFilter
    {
        AllMessages = -1,
        MessageFromGroup = 0,
        DefaultMessages = 1,
        PlacementMessages = 2,
        WizardMessages = 3,
        AdministrationMessage = 4,
        ALL_ELEMENTS = AllMessages
    }

    public enum ParentProfileMenu
    {
        None = 0,
        Profile,
        Password
    }

    public enum ScheduleDayStatus
    {
        WorkingDay = 0,
        Vacation,
        Study,
        Holiday,
        Closed,
        CalendarEvent,
        Default = WorkingDay,
        /// <summary>
        /// AdministrationNotFree restarts at 6 after the alias Default (0), and the members after
        /// it run on to Unknown at 14.
        /// </summary>
        AdministrationNotFree = CalendarEvent + 1,
        ManagementUnavailable,
        Exceptional,
        Instructed,
        Available,
        NotAvailable,
        Scheduled,
        Pending,
        Unknown
    }

    public enum SheduleStatus
    {
        None = 0,
        Absent,
        Sick,
        Holidays,
        Request,
        Attended,
        Reserve,
        Absence = Absent,
        Work = Reserve + 1,
        Offer,
        ConfirmedSickness,
        Deviation,
        Confirmed,
        Group,
        Waiting
    }
}
