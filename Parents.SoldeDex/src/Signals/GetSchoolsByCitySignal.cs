using System.Collections.Generic;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to join child, fires when user change, city on Join page
    /// </summary>
    public class GetSchoolsByCitySignal : BaseSignal, IReconnectableSignal
    {
        public readonly string CityName;

        /// <summary>
        /// Schools is a writable public field that stays null until the server answers.
        /// </summary>
        public IEnumerable<IdNameModel<int?>> Schools;

        /// <param name="cityName">City name</param>
        public GetSchoolsByCitySignal(string cityName)
        {
            CityName = cityName;
        }
    }
}
