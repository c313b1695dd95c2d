/*
 * Names the storage roots a file system can expose; the enum values serve as keys for root
 * directories.
 */
namespace SelviLia.Framework.Mobile.Storage
{
    public enum FileSystemRoot
    {
        Local,
        ExtStorage, 
        ExtStorage2,
        Usb,
        Usb2,
        Usb3
    }
}
