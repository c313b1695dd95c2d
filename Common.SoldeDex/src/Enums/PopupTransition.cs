namespace Common.SoldeDex.Enums
{
    /// <summary>
    /// The ways a popup can come in and go out.
    /// </summary>
    public enum PopupTransition
    {
        None,
        Fade,
        Scale,
        Move
    }
}
