/*
 * Carries one string, Content, passed in at construction and settable afterwards.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
  public class RegisterTokenSignal : BaseSignal
  {
    public string Content { get; set; }

    public RegisterTokenSignal(string content)
    {
      Content = content;
    }
  }
}
