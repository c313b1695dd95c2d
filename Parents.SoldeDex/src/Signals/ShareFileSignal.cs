/*
 * Carries a name and a path as two settable strings, with the same shape as SaveFileSignal.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public class ShareFileSignal : BaseSignal
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public ShareFileSignal(string name, string path)
        {
            Name = name;
            Path = path;
        }
    }
}
