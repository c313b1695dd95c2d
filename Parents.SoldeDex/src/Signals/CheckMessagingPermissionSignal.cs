using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    /// <summary>
    /// Signal to send request to check whether messaging is enabled for the organization
    /// </summary>
    public class CheckMessagingPermissionSignal : BaseSignal
    {
        /// <summary>
        /// Gets or sets whether messaging is enabled for the organization
        /// </summary>
        public bool Permission { get; set; }

        /// <summary>
        /// Gets organization Id
        /// </summary>
        public int OrganizationId { get; set; }

        /// <summary>
        /// OrganizationId is the input. Permission is the output and keeps its default of false
        /// until the handler sets it.
        /// </summary>
        public CheckMessagingPermissionSignal(int organizationId)
        {
            OrganizationId = organizationId;
        }
    }
}
