using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.ViewModels.Entities;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    ///     Signal to get register data
    /// </summary>
    public class GetRegisterDataSignal : BaseSignal
    {
        /// <summary>
        ///     Gets send parents
        /// </summary>
        public RegisterEntityViewModel RegisterEntityViewModel { get; set; }
    }
}
