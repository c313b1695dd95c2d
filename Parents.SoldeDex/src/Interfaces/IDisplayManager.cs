namespace Parents.SoldeDex.Interfaces
{
    /// <summary>
    /// Platform display metrics. GetDisplayDPI gives the id the theme request names the logo size by.
    /// </summary>
    public interface IDisplayManager
    {
        float GetDisplayDensity();

        int GetDisplayDPI();
    }
}
