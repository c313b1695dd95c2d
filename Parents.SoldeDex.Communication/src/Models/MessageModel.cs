/*
 * Declares an Id contract for models and the message type values.
 */
namespace Parents.SoldeDex.Communication.Models
{
    public interface IModelBase
    {
        int Id { get; set; }
    }

    public enum MessageType
    {
        GroupMessage = 0,
        ParentMessage,
        RequestMessage,
        /// <summary>
        /// Value 3 is skipped, so casting 3 gives an unnamed MessageType; Me follows the
        /// Administration alias as 5 and NanniesMessage is 6.
        /// </summary>
        AdministrationMessage = 4,
        Group = GroupMessage,
        Parent = ParentMessage,
        Request = RequestMessage,
        Administration = AdministrationMessage,
        Me = AdministrationMessage + 1,
        NanniesMessage
    }
}
