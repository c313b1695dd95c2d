using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to join child, fires when user click "SAVE" on Join page or when he changes the shool
    /// </summary>
    public class GetLevelsBySchoolSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// Selected school id
        /// </summary>
        public int SchoolId { get; set; }

        /// <summary>
        /// The IEnumerable list of Id Name model
        /// </summary>
        public List<IdNameModel<int?>> AvailableLevels { get; set; }

        /// <param name="schoolId">Selected school id</param>
        public GetLevelsBySchoolSignal(int schoolId)
        {
            SchoolId = schoolId;
        }
    }
}
