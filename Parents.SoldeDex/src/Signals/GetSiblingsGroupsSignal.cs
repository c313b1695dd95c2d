/*
 * Requests sibling profiles with their groups for one child on a given date and day part; those
 * inputs have private setters and are kept as passed, while Siblings stays publicly settable and
 * null until assigned.
 */
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;
using System.Collections.ObjectModel;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get profiles with groups for siblings
    /// </summary>
    public class GetSiblingsGroupsSignal : BaseSignal, IReconnectableSignal
    {
        public int ChildId { get; private set; }
        public string Date { get; private set; }
        public string DayPart { get; private set; }
        public ObservableCollection<SiblingModel> Siblings { get; set; }

        public GetSiblingsGroupsSignal(int childId, string date, string dayPart)
        {
            ChildId = childId;
            Date = date;
            DayPart = dayPart;
        }
    }
}
