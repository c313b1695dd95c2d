namespace Common.SoldeDex.Signals
{
    /// <summary>
    /// Marks a signal that is sent again when the connection comes back after it failed.
    /// </summary>
    public interface IReconnectableSignal
    {
    }
}
