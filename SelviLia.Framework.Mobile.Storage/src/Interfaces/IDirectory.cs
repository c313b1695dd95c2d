/*
 * Contract for a directory entry that can list the entries inside it.
 */
using System.Collections.Generic;

namespace SelviLia.Framework.Mobile.Storage.Interfaces
{
    public interface IDirectory : IFileSystemEntry
    {
       List<IFileSystemEntry> GetFiles();
    }
}
