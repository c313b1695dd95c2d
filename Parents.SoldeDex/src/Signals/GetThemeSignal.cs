using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Base;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to get theme
    /// </summary>
    public class GetThemeSignal : BaseSignal, IReconnectableSignal
    {
        public int DPIId { get; set; }

        public string Platform { get; set; }

        public GetThemeResponse Theme { get; set; }

        /// <param name="dpi">DPI</param>
        /// <param name="platform">Platform</param>
        public GetThemeSignal(int dpi, string platform)
        {
            DPIId = dpi;
            Platform = platform;
        }
    }
}
