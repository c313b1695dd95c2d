/*
 * Writes a small text file into a new folder under the Local root. It then checks that the file
 * reads back, is the only entry listed in its folder and is gone after deletion, and removes the
 * folder last.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SelviLia.Framework.Mobile.Storage;
using Xunit;

namespace Droid.Tests
{
    public class StorageTests : DeviceTest
    {
        [Fact]
        public void WrittenFileReadsBackListsAndDeletes()
        {
            SelviLia.Framework.Mobile.Storage.Droid.Storage.Init();
            var files = Storage.FileSystem;
            // A unique folder name keeps the listing down to the one file written here.
            var folder = "droid-tests-" + Guid.NewGuid().ToString("N");
            var file = folder + "/note.txt";

            files.WriteFile(FileSystemRoot.Local, file, new MemoryStream(Encoding.UTF8.GetBytes("hello")));
            using (var reader = new StreamReader(files.OpenFile(FileSystemRoot.Local, file)))
            {
                Assert.Equal("hello", reader.ReadToEnd());
            }
            Assert.Equal(new[] { "note.txt" }, files.GetEntries(files.GetDirectory(FileSystemRoot.Local, folder)).Select(e => e.Name));

            files.DeleteFile(FileSystemRoot.Local, file);
            Assert.False(files.EntryExists(FileSystemRoot.Local, file, out _));
            files.DeleteDirectory(FileSystemRoot.Local, folder);
        }
    }
}
