namespace Parents.SoldeDex.Enums
{
    /// <summary>
    /// The kind of a failed request; an alert is shown once per kind while it is on screen.
    /// </summary>
    public enum RequestErrorStatus
    {
        None,
        HttpResponse,
        HttpRequest,
        Connection,
        Internal
    }
}
