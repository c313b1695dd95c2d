using System;
using System.Collections.ObjectModel;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to get new placement groups, fires when user goes to changes group and user select new date
    /// </summary>
    public class GetNewPlacementGroupsSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// Signal to get new placement groups
        /// </summary>
        /// <param name="childId">Child id</param>
        /// <param name="selectedDate">Selected date</param>
        public GetNewPlacementGroupsSignal(int childId, DateTime selectedDate)
        {
            ChildId = childId;
            SelectedDate = selectedDate;
        }

        /// <summary>
        /// Child ID
        /// </summary>
        public int ChildId { get; set; }

        /// <summary>
        /// Selected date
        /// </summary>
        public DateTime SelectedDate { get; set; }

        /// <summary>
        /// Group information list
        /// </summary>
        public ObservableCollection<NewPlacementGroupModel> Groups { get; set; }
    }
}
