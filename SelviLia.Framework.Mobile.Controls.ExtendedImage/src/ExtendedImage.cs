/*
 * Extends the Xamarin.Forms Image so that a bound SourceExtended value (a Uri, a path or resource
 * name, a byte array or a Stream) becomes an ImageSource in the background, with a DefaultImage
 * fallback. Property-changed callbacks wrap the work in unstarted tasks and place them on static
 * queues. Each queue has its own lock, and TaskRun starts pending tasks one after another.
 * ProvideValue picks a conversion by runtime type and passes the control's requested or actual
 * size and the Android transparency flag to a platform IImageSourceProvider. The result is applied
 * on the main thread. When a page disappears, the pending source queue and the default image queue
 * are cleared. All of this state is static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using SelviLia.Framework.Mobile.Controls.ExtendedImage.Interfaces;
using Xamarin.Forms;
using System.IO;
using System.Threading;

namespace SelviLia.Framework.Mobile.Controls.ExtendedImage
{
    public class ExtendedImage : Image
    {
        /// <summary>
        /// A string source that contains either separator is treated as a file path and sent to the
        /// provider; otherwise it is a bundled resource name resolved by ImageExtension.
        /// </summary>
        private const string Separator = "/";
        private const string SeparatorWp = @"\";
        private static int _count;

        private static bool _hasPage;

        /// <summary>
        /// Static field initialization calls ImageExtension.Init, so the Windows resolution is
        /// loaded for GetResourcePath.
        /// </summary>
        private static readonly bool _imageExtensionInit = ImageExtension.Init();

        private static ListView _listView;

        private static readonly Dictionary<string, ImageSource> _imageSourceDictionary =
            new Dictionary<string, ImageSource>();

        /// <summary>
        /// Resolved once through DependencyService, and shared by all instances. Uri, path, byte
        /// and stream sources go through this platform implementation.
        /// </summary>
        private static readonly IImageSourceProvider SourceProvider =
            DependencyService.Get<IImageSourceProvider>();

        /// <summary>
        /// Queued source changes. This queue shares LockSlim with TasksForDispose.
        /// </summary>
        private static readonly Queue<Task> Tasks = new Queue<Task>();
        /// <summary>
        /// Queued DefaultImage changes, guarded by LockSlimForDefaultImage.
        /// </summary>
        private static readonly Queue<Task> TasksForDefaultImage = new Queue<Task>();
        /// <summary>
        /// Queued clears to null. PageOnDisappearing does not empty this queue, so a pending clear
        /// still runs.
        /// </summary>
        private static readonly Queue<Task> TasksForDispose = new Queue<Task>();

        private static readonly ReaderWriterLockSlim LockSlim = new ReaderWriterLockSlim();
        private static readonly ReaderWriterLockSlim LockSlimForDefaultImage = new ReaderWriterLockSlim();
        private static readonly ReaderWriterLockSlim LockSlimForPage = new ReaderWriterLockSlim();

        /// <summary>
        /// Passed unchanged to every IImageSourceProvider call.
        /// </summary>
        public static readonly BindableProperty HasTransparentBitmapConfigAndroidProperty =
            BindableProperty.Create(nameof(HasTransparentBitmapConfigAndroid), typeof(bool), typeof(ExtendedImage),
                false, BindingMode.TwoWay);

        public bool HasTransparentBitmapConfigAndroid
        {
            get { return (bool) GetValue(HasTransparentBitmapConfigAndroidProperty); }
            set { SetValue(HasTransparentBitmapConfigAndroidProperty, value); }
        }

        public static readonly BindableProperty DefaultImageProperty =
            BindableProperty.Create(nameof(DefaultImage), typeof(string), typeof(ExtendedImage), null, BindingMode.TwoWay,
                propertyChanged: DefaultImageChanged);

        public string DefaultImage
        {
            get { return (string) GetValue(DefaultImageProperty); }
            set { SetValue(DefaultImageProperty, value); }
        }

        /// <summary>
        /// The new default is converted and applied through the same path as a source, on its own
        /// queue.
        /// </summary>
        private static void DefaultImageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TaskEnqueue(() => SetImageData(bindable, newValue), TasksForDefaultImage, LockSlimForDefaultImage);
        }

        public static readonly BindableProperty SourceExtendedProperty = BindableProperty.Create(
            nameof(SourceExtended), typeof(object), typeof(ExtendedImage), null, BindingMode.TwoWay,
            propertyChanged: SourceExtendedPropertyChanged);

        public object SourceExtended
        {
            get { return GetValue(SourceExtendedProperty); }
            set { SetValue(SourceExtendedProperty, value); }
        }

        /// <summary>
        /// A change from a value to null goes to the dispose queue, so it survives the
        /// page-disappearing clear of Tasks. A null-to-null change or any non-null value goes to
        /// Tasks.
        /// </summary>
        private static void SourceExtendedPropertyChanged(BindableObject bindable, object oldvalue, object newValue)
        {
            if (newValue == null && oldvalue != null)
            {
                TaskEnqueue(() => SetImageData(bindable, null), TasksForDispose, LockSlim);
                return;
            }
            TaskEnqueue(() => SetImageData(bindable, newValue), Tasks, LockSlim);
        }

      
        /// <summary>
        /// Returns null for a null value, a relative Uri, an empty byte array, an empty stream or
        /// an unknown type. SetImageData then falls back to DefaultImage. For example,
        /// "photos/a.png" goes to the provider as a file, while "a.png" becomes a platform resource
        /// path.
        /// </summary>
        private static ImageSource ProvideValue(ExtendedImage control, object obj)
        {
            if (obj == null)
                return null;

            ImageSource source = null;
            if (obj is Uri)
            {
                var uri = obj as Uri;
                if (uri.IsAbsoluteUri)
                    source = GetImageSourceFromUri(control, uri);
                else
                    SetException($"Wrong uri: {uri}");
            }
            else if (obj is string)
            {
                var resourceName = obj.ToString();
                if (resourceName.Contains(Separator) || resourceName.Contains(SeparatorWp))
                {
                    source = GetImageSourceFromFile(control, resourceName);
                }
                else
                {
                    source = ImageSource.FromFile(ImageExtension.GetResourcePath(resourceName));
                }
            }
            else if (obj is byte[])
            {
                var bytes = obj as byte[];
                if (bytes.Length != 0)
                    source = GetImageSourceFromBytes(control, bytes);
                else
                    SetException($"Current byte array length is 0");
            }
            else if (obj is Stream)
            {
                var stream = obj as Stream;
                // Length is read here and again in ImageSourceFromStream, so the stream must
                // support Length.
                if (stream.Length != 0)
                    source = GetImageSourceFromStream(control, stream);
                else
                    SetException($"Current stream length is 0");
            }
            else
                SetException($"Unknown source type");

            return source;
        }

        private static ImageSource GetImageSourceFromFile(ExtendedImage control, string path)
        {
            return ImageSourceFromStream(SourceProvider.GetImageSource(path, GetWidth(control), GetHeight(control),
                control.HasTransparentBitmapConfigAndroid));
        }

        private static ImageSource GetImageSourceFromUri(ExtendedImage control, Uri uri)
        {
            return ImageSourceFromStream(SourceProvider.GetImageSource(uri, GetWidth(control), GetHeight(control),
                control.HasTransparentBitmapConfigAndroid));
        }

        private static ImageSource GetImageSourceFromBytes(ExtendedImage control, byte[] bytes)
        {
            return ImageSourceFromStream(SourceProvider.GetImageSource(bytes, GetWidth(control), GetHeight(control),
                control.HasTransparentBitmapConfigAndroid));
        }

        private static ImageSource GetImageSourceFromStream(ExtendedImage control, Stream stream)
        {
            return ImageSourceFromStream(SourceProvider.GetImageSource(stream, GetWidth(control), GetHeight(control),
                control.HasTransparentBitmapConfigAndroid));
        }
        /// <summary>
        /// A positive WidthRequest wins. For example, WidthRequest -1 with a laid-out Width of 120
        /// gives 120.
        /// </summary>
        private static double GetWidth(VisualElement control)
        {
            return control.WidthRequest > 0 ? control.WidthRequest : control.Width;
        }
        /// <summary>
        /// Same rule as GetWidth, for height.
        /// </summary>
        private static double GetHeight(VisualElement control)
        {
            return control.HeightRequest > 0 ? control.HeightRequest : control.Height;
        }
        /// <summary>
        /// Copies the provider's stream into a buffer sized by Length and disposes it. The factory
        /// then hands out a fresh MemoryStream over that buffer on each call, so the image can be
        /// loaded again after the first stream is consumed.
        /// </summary>
        private static ImageSource ImageSourceFromStream(Stream memoryStream)
        {
            if (memoryStream == null)
                return null;

            var inputBuffer = new byte[memoryStream.Length];
            memoryStream.Read(inputBuffer, 0, inputBuffer.Length);

            memoryStream.Dispose();

            return ImageSource.FromStream(() => new MemoryStream(inputBuffer));
        }

        private static void SetException(string message)
        {
        }
       
        /// <summary>
        /// The task is created unstarted and is only queued under the write lock. TaskRun runs
        /// after the lock is released because it enters the same lock, and the default
        /// ReaderWriterLockSlim rejects recursive entry. TaskRun is called only when fewer than 4
        /// tasks are queued. For example, the 4th enqueue does not call it and waits for the
        /// completion chain of earlier tasks.
        /// </summary>
        private static void TaskEnqueue(Action taskAction, Queue<Task> taskQueue, ReaderWriterLockSlim lockSlim)
        {


            var task = new Task(taskAction);

            bool start;
            lockSlim.EnterWriteLock();
            try
            {
                taskQueue.Enqueue(task);

                start = taskQueue.Count < 4;
            }
            finally
            {
                lockSlim.ExitWriteLock();
            }
            if (start)
            {
                TaskRun(lockSlim, taskQueue);
            }
        }
        /// <summary>
        /// Under the write lock, starts the first queued task that has not started or finished. Its
        /// continuation removes the queue's head and runs TaskRun again while tasks remain.
        /// </summary>
        private static void TaskRun(ReaderWriterLockSlim lockSlim, Queue<Task> taskQueue)
        {
            lockSlim.EnterWriteLock();
            try
            {
                var task =
                    taskQueue.FirstOrDefault(
                        t =>
                            t.Status != TaskStatus.Running && t.Status != TaskStatus.RanToCompletion &&
                            t.Status != TaskStatus.WaitingToRun && !t.IsCompleted && !t.IsFaulted && !t.IsCanceled);
                task?.Start();
                if (task == null) return;
                task.GetAwaiter().OnCompleted(() =>
                {

                    bool hasMore;
                    lockSlim.EnterWriteLock();
                    try
                    {
                        // The Any check keeps the dequeue from throwing when PageOnDisappearing
                        // has emptied the queue while a task was running.
                        if (taskQueue.Any())
                            taskQueue.Dequeue();

                        hasMore = taskQueue.Any();
                    }
                    finally
                    {
                        lockSlim.ExitWriteLock();
                    }

                    if (hasMore)
                        TaskRun(lockSlim, taskQueue);
                });
            }
            finally
            {
                lockSlim.ExitWriteLock();
            }
            
        }
        /// <summary>
        /// ProvideValue runs on the task's thread, and only the Source assignment is marshaled to
        /// the main thread.
        /// </summary>
        private static void SetImageData(BindableObject bindable, object newValue)
        {


                ExtendedImage control = (ExtendedImage) bindable;
                var imageSource = ProvideValue(control, newValue);
                Device.BeginInvokeOnMainThread(() =>
                {

                    // Runs on the main thread because Source is a UI property. The DefaultImage
                    // string converts implicitly to a file ImageSource. A value that is no longer
                    // current is not applied.
                    if (!Equals(newValue, control.SourceExtended) && !Equals(newValue, control.DefaultImage))
                        return;
                    // For example, an empty byte array with DefaultImage "placeholder.png" gives a
                    // null imageSource, so the placeholder is shown.
                    control.Source = imageSource == null && control.DefaultImage != null
                        ? (ImageSource) control.DefaultImage
                        : imageSource;
                });
        }

        /// <summary>
        /// Walks the parent chain under the page read lock. Only the first ListView seen is hooked,
        /// because _listView is static. Disappearing is removed before it is added, so repeated
        /// calls leave one handler per page.
        /// </summary>
        private static void SetEventHandlers(ExtendedImage control)
        {
            LockSlimForPage.EnterReadLock();
            try
            {
                for (var element = control.Parent; element != null; element = element.Parent)
                {
                    if (_listView == null && element is ListView)
                    {
                        _listView = (ListView) element;
                        _listView.ItemAppearing += ListViewOnItemAppearing;
                        _listView.ItemDisappearing += ListViewOnItemDisappearing;
                    }
                    if (element is Page)
                    {
                        ((Page) element).Disappearing -= PageOnDisappearing;
                        ((Page) element).Disappearing += PageOnDisappearing;
                    }

                }
            }
            finally
            {
                LockSlimForPage.ExitReadLock();
            }
            
        }

        private static void OnAppearing(object sender, EventArgs eventArgs)
        {
        }

        private static void ListViewOnItemAppearing(object sender, ItemVisibilityEventArgs itemVisibilityEventArgs)
        {
        }

        private static void ListViewOnItemDisappearing(object sender, ItemVisibilityEventArgs itemVisibilityEventArgs)
        {
        }

        /// <summary>
        /// Unhooks itself and the list view handlers. It then empties the pending source and
        /// default image queues, each under its own lock.
        /// </summary>
        private static void PageOnDisappearing(object sender, EventArgs eventArgs)
        {
            ((Page) sender).Disappearing -= PageOnDisappearing;

            _hasPage = false;

            if (_listView != null)
            {
                _listView.ItemAppearing -= ListViewOnItemAppearing;
                _listView.ItemDisappearing -= ListViewOnItemDisappearing;
                _listView = null;
            }

            LockSlim.EnterWriteLock();
            try
            {
                if (Tasks.Any())
                    Tasks.Clear();
            }
            finally
            {
                LockSlim.ExitWriteLock();
            }
            LockSlimForDefaultImage.EnterWriteLock();
            try
            {
                if (TasksForDefaultImage.Any())
                    TasksForDefaultImage.Clear();
            }
            finally
            {
                LockSlimForDefaultImage.ExitWriteLock();
            }
        }
    }
}
