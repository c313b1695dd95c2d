// Stand-in for Xamarin.Essentials' Launcher, Browser, Share, Email and MediaPicker on the headless device: what the app
// opens, browses to or composes is kept in a public list (the "other app" that would show it); the camera takes
// the newest image in the device's pictures folder, $PARENTS_PICTURES_DIR or else ~/Pictures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FileBase
    {
        public FileBase(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath)
        {
        }
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }

    public class OpenFileRequest
    {
        public FileBase File { get; set; }
    }

    public static class Launcher
    {
        /// <summary>Files and addresses handed to other apps, oldest first.</summary>
        public static List<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(OpenFileRequest request)
        {
            if (!System.IO.File.Exists(request.File.FullPath))
            {
                throw new FileNotFoundException(request.File.FullPath);
            }
            lock (Opened)
            {
                Opened.Add(request.File.FullPath);
            }
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri)
        {
            lock (Opened)
            {
                Opened.Add(uri.AbsoluteUri);
            }
            return Task.CompletedTask;
        }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath)
        {
        }
    }

    public class ShareFileRequest
    {
        public ShareFileRequest()
        {
        }

        public ShareFileRequest(string title, ShareFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        /// <summary>Files handed to the share sheet, oldest first.</summary>
        public static List<string> Shared { get; } = new List<string>();

        public static Task RequestAsync(ShareFileRequest request)
        {
            if (!System.IO.File.Exists(request.File.FullPath))
            {
                throw new FileNotFoundException(request.File.FullPath);
            }
            lock (Shared)
            {
                Shared.Add(request.File.FullPath);
            }
            return Task.CompletedTask;
        }
    }

    public static class Browser
    {
        /// <summary>Addresses shown in the browser, oldest first.</summary>
        public static List<string> Opened { get; } = new List<string>();

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            lock (Opened)
            {
                Opened.Add(uri.AbsoluteUri);
            }
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        /// <summary>Messages handed to the mail app, oldest first.</summary>
        public static List<EmailMessage> Composed { get; } = new List<EmailMessage>();

        public static Task ComposeAsync(string subject, string body, params string[] to)
        {
            lock (Composed)
            {
                Composed.Add(new EmailMessage { Subject = subject, Body = body, To = new List<string>(to) });
            }
            return Task.CompletedTask;
        }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };

        /// <summary>The photo is a copy of the newest image in the pictures folder; with none, taking it is cancelled.</summary>
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            var folder = Environment.GetEnvironmentVariable("PARENTS_PICTURES_DIR");
            folder = string.IsNullOrEmpty(folder) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Pictures") : folder;
            var picture = Directory.Exists(folder)
                ? new DirectoryInfo(folder).GetFiles().Where(f => ImageExtensions.Contains(f.Extension.ToLowerInvariant()))
                    .OrderByDescending(f => f.LastWriteTimeUtc).ThenBy(f => f.Name, StringComparer.Ordinal).FirstOrDefault()?.FullName
                : null;
            if (picture == null)
            {
                return Task.FromResult<FileResult>(null);
            }
            var target = Path.Combine(FileSystem.CacheDirectory, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + Path.GetExtension(picture));
            File.Copy(picture, target, true);
            return Task.FromResult(new FileResult(target));
        }
    }
}
