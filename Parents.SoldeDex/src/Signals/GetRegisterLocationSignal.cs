using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    ///     Signal to get locations
    /// </summary>
    public class GetRegisterLocationSignal : BaseSignal
    {
        /// <param name="typeOfCare">Type of care</param>
        /// <param name="city">City</param>
        public GetRegisterLocationSignal(string typeOfCare, string city)
        {
            // Both values are passed through as given. OrganizationsAndLocations stays null until
            // the server replies.
            TypeOfCare = typeOfCare;
            City = city;
        }

        /// <summary>
        ///     Gets send type of care
        /// </summary>
        public string TypeOfCare { get; set; }

        /// <summary>
        ///     Gets send City
        /// </summary>
        public string City { get; set; }

        /// <summary>
        ///     Gets organizations and locations
        /// </summary>
        public List<LocationEntityViewModel> OrganizationsAndLocations { get; set; }
    }
}
