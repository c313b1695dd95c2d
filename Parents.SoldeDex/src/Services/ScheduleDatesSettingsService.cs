/*
 * Turns nested collections of schedule day statuses into calendar day settings, one pass in order
 * through every inner collection. Exceptional days become their own entries, and Default days are
 * skipped. Every other status either starts a new grouped entry for its date or adds its outline
 * colour to the entry already held for that date. The single shared instance is reached through
 * GetInstance, and the public overloads differ only in the list they start from.
 */
using Common.SoldeDex.Controls.Calendar.Interfaces;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Parents.SoldeDex.Services
{
    public class ScheduleDatesSettingsService
    {
        /// <summary>
        /// Created on the first GetInstance call and reused after that.
        /// </summary>
        private static ScheduleDatesSettingsService _instance = null;

        #region Constructor

        private ScheduleDatesSettingsService()
        {
        }

        #endregion

        public static ScheduleDatesSettingsService GetInstance()
        {
            if (_instance == null) { _instance = new ScheduleDatesSettingsService(); }
            return _instance;
        }

        #region Public Methods

        public List<IDayModel> GetDatesSettings(IEnumerable<IEnumerable<ScheduleDayStatusModel>> dateStatuses)
        {
            // With nothing to start from, every date is matched only against entries added in this
            // same call.
            List<IDayModel> datesSettings = new List<IDayModel>();

            return GetDatesSettings(dateStatuses, datesSettings);
        }

        public List<IDayModel> GetDatesSettings(IEnumerable<IEnumerable<ScheduleDayStatusModel>> dateStatuses, IEnumerable<IDayModel> alreadyAvailableDays)
        {
            // Only the list is new: the day objects from alreadyAvailableDays are shared, so their
            // BorderColors lists can gain colours here.
            List<IDayModel> datesSettings = new List<IDayModel>(alreadyAvailableDays);

            return GetDatesSettings(dateStatuses, datesSettings);
        }

        #endregion

        #region Private Methods

        private Color GetOutlineColor(ScheduleDayStatusModel dateStatus)
        {
            return DayHelper.GetDayOutlineColor(dateStatus.Status);
        }

        /// <summary>
        /// Fills the given list in place and returns that same list, so entries added early in the
        /// loop can be matched by later statuses.
        /// </summary>
        private List<IDayModel> GetDatesSettings(IEnumerable<IEnumerable<ScheduleDayStatusModel>> dateStatuses, List<IDayModel> datesSettings)
        {
            foreach (IEnumerable<ScheduleDayStatusModel> d in dateStatuses)
            {
                foreach (ScheduleDayStatusModel dateStatus in d)
                {
                    // An Exceptional status is appended without checking for its date, so a date
                    // can end up with more than one entry. Its colour goes into TextColor and its
                    // border list starts empty.
                    if (dateStatus.Status == ScheduleDayStatus.Exceptional)
                    {
                        datesSettings.Add(new ScheduleDaySettingsModel
                        {
                            Date = DateTime.Parse(dateStatus.Date, CultureInfo.InvariantCulture),
                            DayPart = dateStatus.DayPart,
                            TextColor = DayHelper.GetDayOutlineColor(ScheduleDayStatus.Exceptional),
                            IsEventsAvailable = false,
                            IsGrouped = false,
                            Description = dateStatus.Description,
                            Status = dateStatus.Status,
                            BorderColors = new List<Color>()
                        });
                    }
                    else if (dateStatus.Status != ScheduleDayStatus.Default)
                    {
                        // Dates are compared after parsing with the invariant culture, and a
                        // string that does not parse throws FormatException. Entries that came in
                        // through alreadyAvailableDays are matched here too.
                        if (datesSettings.Any(ds => ds.Date == DateTime.Parse(dateStatus.Date, CultureInfo.InvariantCulture)))
                        {
                            // With several entries for one date, First picks the earliest one.
                            // Example: Exceptional, then status A, then status B on the same date
                            // gives one Exceptional entry holding A's and B's colours.
                            if (!datesSettings.First(ds => ds.Date == DateTime.Parse(dateStatus.Date, CultureInfo.InvariantCulture)).BorderColors.Contains(GetOutlineColor(dateStatus)))
                            {
                                // The Contains check above keeps each colour at most once per day.
                                datesSettings.First(ds => ds.Date == DateTime.Parse(dateStatus.Date, CultureInfo.InvariantCulture)).BorderColors.Add(GetOutlineColor(dateStatus));
                            }
                        }
                        else
                        {
                            // This is the first non-Default, non-Exceptional status seen for the
                            // date, so it opens a grouped entry with its own colour as the first
                            // border.
                            ScheduleDaySettingsModel dateSettings = new ScheduleDaySettingsModel
                            {
                                Date = DateTime.Parse(dateStatus.Date, CultureInfo.InvariantCulture),
                                DayPart = dateStatus.DayPart,
                                IsEventsAvailable = true,
                                IsGrouped = true,
                                BorderColors = new List<Color>(),
                                Description = dateStatus.Description,
                                Status = dateStatus.Status
                            };
                            dateSettings.BorderColors.Add(GetOutlineColor(dateStatus));

                            datesSettings.Add(dateSettings);
                        }
                    }
                }
            }
            return datesSettings;
        }

        #endregion
    }
}
