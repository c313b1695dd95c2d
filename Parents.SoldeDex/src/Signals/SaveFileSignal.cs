/*
 * Carries a name and a path as two settable strings, taken from the constructor arguments in that
 * order.
 */
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public class SaveFileSignal : BaseSignal
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public SaveFileSignal(string name, string path)
        {
            Name = name;
            Path = path;
        }
    }
}
