/*
 * Supplies the screen resolution that ImageExtension maps to a Windows image folder.
 */
namespace SelviLia.Framework.Mobile.Controls.ExtendedImage.Interfaces
{
    public interface IResolution
    {
        int Resolution { get; }
    }
}
