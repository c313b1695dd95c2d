namespace Parents.SoldeDex.Interfaces
{
    /// <summary>
    /// Platform file sharing: the folder downloads are written to, a local copy, and the share sheet.
    /// </summary>
    public interface ISharingManager
    {
        string GetDocumentsFolderPath();

        string SaveLocal(string path, string name);

        void ShareRemote(string path, string name);
    }
}
