namespace Common.SoldeDex.Enums
{
    /// <summary>
    /// Where a tooltip popup is placed against the element that was tapped.
    /// </summary>
    public enum ToolTipPosition
    {
        Center,
        Left,
        TAIL_THROUGHT_MIDDLE,
        AboveCenter,
        Bottom,
        Top
    }
}
