using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    ///     Signal to get additional child data
    /// </summary>
    public class GetAddChildDataSignal : BaseSignal
    {
        /// <summary>
        ///     Gets send response
        /// </summary>
        public List<AddChildDataEntityViewModel> TypesOfCareAndLocations { get; set; }
    }
}
