// Stand-in for Plugin.XamarinFormsSaveOpenPDFPackage (CrossXamarinFormsSaveOpenPDFPackage, SaveAndView,
// PDFOpenContext): writes the document to a folder on this machine and records it as opened, in a
// list a caller can read, instead of handing it to a viewer app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.XamarinFormsSaveOpenPDFPackage
{
    public enum PDFOpenContext
    {
        InApp
    }

    public class OpenedFile
    {
        public string FilePath { get; set; }
    }

    public interface ISaveAndOpenPDF
    {
        Task SaveAndView(string fileName, string contentType, MemoryStream stream, PDFOpenContext context);
    }

    public static class CrossXamarinFormsSaveOpenPDFPackage
    {
        private static readonly Lazy<SaveAndOpenPDF> _current = new Lazy<SaveAndOpenPDF>(() => new SaveAndOpenPDF());

        public static bool IsSupported => true;

        public static ISaveAndOpenPDF Current => _current.Value;

        // The documents opened so far, oldest first.
        public static IReadOnlyList<OpenedFile> OpenedFiles => _current.Value.Opened;
    }

    internal class SaveAndOpenPDF : ISaveAndOpenPDF
    {
        private readonly List<OpenedFile> _opened = new List<OpenedFile>();

        // The folder the documents are saved in (the device's download folder in the real package).
        private static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "XamarinFormsSaveOpenPDFPackage");

        public IReadOnlyList<OpenedFile> Opened
        {
            get
            {
                lock (_opened)
                {
                    return _opened.ToArray();
                }
            }
        }

        // Saving again under the same name replaces the earlier file.
        public async Task SaveAndView(string fileName, string contentType, MemoryStream stream, PDFOpenContext context)
        {
            Directory.CreateDirectory(SaveFolder);
            string filePath = Path.Combine(SaveFolder, fileName);
            await File.WriteAllBytesAsync(filePath, stream.ToArray());
            lock (_opened)
            {
                _opened.Add(new OpenedFile { FilePath = filePath });
            }
        }
    }
}
