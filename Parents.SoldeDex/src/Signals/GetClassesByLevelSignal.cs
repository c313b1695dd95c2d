using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to join child, fires when user click "SAVE" on Join page or when he changes the levels
    /// </summary>
    public class GetClassesByLevelSignal : BaseSignal, IReconnectableSignal
    {
        /// <summary>
        /// Selected level id
        /// </summary>
        public int LevellId { get; set; }

        /// <summary>
        /// The classes list
        /// </summary>
        public List<IdNameModel<int?>> AvailableClasses { get; set; }

        /// <summary>
        /// The property name has a doubled l, so anything that binds to it by name must use
        /// LevellId.
        /// </summary>
        public GetClassesByLevelSignal(int levelId)
        {
            LevellId = levelId;
        }
    }
}
