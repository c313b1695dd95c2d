/*
 * Picks a brand from the device package name and uses it to set up shared resources, image loading
 * and the tracking service before showing the shell. On start it also empties two fixed picture
 * folders, and any failure there goes to tracking rather than ending the app. As a Branch session
 * listener it reads a deep link's custom metadata and, when an email entry is present, opens the
 * set-password route with that email escaped into the query string. GetRootApplication is called
 * again on each use, so every caller sees the brand from the current package name.
 */
using System;
using System.Collections.Generic;

using BranchXamarinSDK;

using Common.SoldeDex.Enums;
using Common.SoldeDex.Helpers;
using Common.SoldeDex.Services;

using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;

using Newtonsoft.Json;

using Parents.SoldeDex.Services;

using PCLStorage;

using Xamarin.CommunityToolkit.StateContainer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using File = System.IO.File;

namespace Parents.SoldeDex
{
    public partial class App : Application, IBranchBUOSessionInterface
    {
        /// <summary>
        /// A link's custom metadata must carry this exact key for InitSessionComplete to navigate;
        /// any other metadata is ignored.
        /// </summary>
        private const string _emailKey = "email";
        /// <summary>
        /// Only files directly inside each folder are deleted and subfolders are left, which is why
        /// the temp folder is listed as its own entry.
        /// </summary>
        private readonly string[] _tempDirectories = new[]
            {"/storage/emulated/0/Android/data/com.soldedex/files/Pictures/", "/storage/emulated/0/Android/data/com.soldedex/files/Pictures/temp/"}; //ClearTempPictures
        /// <summary>
        /// XAML resources are loaded first, brand resources next, and MainPage is set last, so the
        /// shell is created after AppResourcesService has been initialised with the brand.
        /// </summary>
        public App()
        {
            InitializeComponent();

            var app = GetRootApplication();
            AppResourcesService.Instance.Init(app);
            var registration = new Registration();
            MainPage = new AppShell();
        }

        /// <summary>
        /// Tracking is initialised before ClearTempPictures because that method's catch block
        /// reports errors through TrackingService.
        /// </summary>
        protected override void OnStart()
        {
            InitializeTrackingService();
            FFImageLoadingHelper.SetConfig(GetRootApplication(), Device.RuntimePlatform);

            // Not awaited: the call runs to its first await and returns, so OnStart finishes
            // before the deletions do.
            ClearTempPictures();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        public void InitSessionComplete(BranchUniversalObject buo, BranchLinkProperties blp)
        {
            var viewManager = ServiceContainerManager.Default.Resolve<ViewManager>();
            var customeMetaData = buo.metadata.GetCustomMetadata();
            if (customeMetaData.ContainsKey(_emailKey))
            {

                //set the Email to the Page property
                var emailAddress = customeMetaData[_emailKey];
                // Navigation is started but not awaited, so this callback returns before the page
                // is shown.
                NavigationService.GetInstance().GoToAsync($"/SetPasswordView?UserEmail={Uri.EscapeDataString(emailAddress)}");

            }
        }

        public void SessionRequestError(BranchError error)
        {
        }

        /// <summary>
        /// Because this is async void, no exception can reach the caller; the catch reports the
        /// first failure and stops the remaining folders and files from being processed.
        /// </summary>
        private async void ClearTempPictures()
        {
            try
            {
                foreach (string tempDirectory in _tempDirectories)
                {
                    IFolder folder = await PCLStorage.FileSystem.Current.GetFolderFromPathAsync(tempDirectory);
                    // Skips a folder when the lookup returns nothing instead of trying to list its
                    // files.
                    if (folder != null)
                    {
                        var files = await folder.GetFilesAsync();
                        foreach (var file in files)
                        {
                            await file.DeleteAsync();
                        }
                    }
                }

            }
            catch (Exception e)
            {
                TrackingService.Instance.TrackError(e, new Dictionary<string, string> { { "ClearTempPictures", e.Message } });
            }
        }

        /// <summary>
        /// Matching is a case-insensitive substring test run in the order written, and the first
        /// match wins, so a name containing two markers gets the earlier brand. Markers and results
        /// are not always the same word: PALEISJE gives ZallaTra. Example: "com.soldedex.parents"
        /// upper-cases to contain SOLDEDEX and returns SoldeDex.
        /// </summary>
        private static RootApplications GetRootApplication()
        {
            // With no package name the app falls back to the SoldeDex brand instead of throwing.
            if (AppInfo.PackageName == null) return RootApplications.SoldeDex;

            if (AppInfo.PackageName.ToUpperInvariant().Contains("PELREVIK")) return RootApplications.VanPelreVik;
            if (AppInfo.PackageName.ToUpperInvariant().Contains("MUNDO")) return RootApplications.GardaZo;
            if (AppInfo.PackageName.ToUpperInvariant().Contains("PRIRINO")) return RootApplications.ValdaVel;

            if (AppInfo.PackageName.ToUpperInvariant().Contains("JALRIRA")) return RootApplications.Jalrira;
            if (AppInfo.PackageName.ToUpperInvariant().Contains("TELVEVEX")) return RootApplications.TelveVex;
            if (AppInfo.PackageName.ToUpperInvariant().Contains("MELNOREX")) return RootApplications.MelnoRex;
            if (AppInfo.PackageName.ToUpperInvariant().Contains("PALEISJE")) return RootApplications.ZallaTra;
            if (AppInfo.PackageName.ToUpperInvariant().Contains("PRILETRA")) return RootApplications.PrileTra;
            if (AppInfo.PackageName.ToUpperInvariant().Contains("SOLDEDEX")) return RootApplications.SoldeDex;

            // Any package name with none of the markers throws here, and since the constructor
            // calls this method, the app then fails during construction.
            throw new ArgumentOutOfRangeException(nameof(AppInfo.PackageName));
        }
        /// <summary>
        /// Chooses one tracking key from the brand and platform and passes it to TrackingService;
        /// only one of the two key variables is ever set, and the other stays null.
        /// </summary>
        private static void InitializeTrackingService()
        {
            var applictaionKeyANDROID = default(string);
            var applictaionKeyIOS = default(string);

            var rootApplication = GetRootApplication();
            // Every platform other than Android is treated as iOS for key selection.
            var isAndroid = (DeviceInfo.Platform == DevicePlatform.Android);

            switch (rootApplication)
            {
                case RootApplications.SoldeDex:
                {
                    if (isAndroid)
                    {
                        applictaionKeyANDROID = "<ANDROID_TRACKING_APP_KEY_1>";
                    }
                    else
                    {
                        applictaionKeyIOS = "<IOS_TRACKING_APP_KEY_1>";
                    }

                    break;
                }

                case RootApplications.Jalrira:
                {
                    if (isAndroid)
                    {
                        applictaionKeyANDROID = "<ANDROID_TRACKING_APP_KEY_2>";
                    }
                    else
                    {
                        applictaionKeyIOS = "<IOS_TRACKING_APP_KEY_2>";
                    }
                    break;
                }

                case RootApplications.MelnoRex:
                {
                    if (isAndroid)
                    {
                        applictaionKeyANDROID = "<ANDROID_TRACKING_APP_KEY_3>";
                    }
                    else
                    {
                        applictaionKeyIOS = "<IOS_TRACKING_APP_KEY_3>";
                    }

                    break;
                }
                case RootApplications.TelveVex:
                {
                    if (isAndroid)
                    {
                        applictaionKeyANDROID = "<ANDROID_TRACKING_APP_KEY_4>";
                    }
                    else
                    {
                        applictaionKeyIOS = "<IOS_TRACKING_APP_KEY_4>";
                    }

                    break;
                }
                case RootApplications.ZallaTra:
                {
                    if (isAndroid)
                    {
                        applictaionKeyANDROID = "<ANDROID_TRACKING_APP_KEY_5>";
                    }
                    else
                    {
                        applictaionKeyIOS = "<IOS_TRACKING_APP_KEY_5>";
                    }

                    break;
                }
                case RootApplications.PrileTra:
                {
                    if (isAndroid)
                    {
                        applictaionKeyANDROID = "<ANDROID_TRACKING_APP_KEY_6>";
                    }
                    else
                    {
                        applictaionKeyIOS = "<IOS_TRACKING_APP_KEY_6>";
                    }

                    break;
                }
                case RootApplications.VanPelreVik:
                {
                    if (isAndroid)
                    {
                        applictaionKeyANDROID = "<ANDROID_TRACKING_APP_KEY_7>";
                    }
                    else
                    {
                        applictaionKeyIOS = "<IOS_TRACKING_APP_KEY_7>";
                    }

                    break;
                }
                case RootApplications.GardaZo:
                {
                    if (isAndroid)
                    {
                        applictaionKeyANDROID = "<ANDROID_TRACKING_APP_KEY_8>";
                    }
                    else
                    {
                        applictaionKeyIOS = "<IOS_TRACKING_APP_KEY_8>";
                    }

                    break;
                }
                case RootApplications.ValdaVel:
                {
                    if (isAndroid)
                    {
                        applictaionKeyANDROID = "<ANDROID_TRACKING_APP_KEY_9>";
                    }
                    else
                    {
                        applictaionKeyIOS = "<IOS_TRACKING_APP_KEY_9>";
                    }

                    break;
                }
                // Any brand value without a case above throws, so a new brand needs its own keys
                // here as well as a marker in GetRootApplication.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // A non-empty Android key wins; otherwise the iOS key is used. For SoldeDex on Android
            // the Android key is passed, and on any other platform the Android key is null, so the
            // iOS key is passed.
            var applicationKey = (string.IsNullOrEmpty(applictaionKeyANDROID)
                ? applictaionKeyIOS
                : applictaionKeyANDROID);

            // The platform is passed together with the key, so the key chosen above must belong to
            // the platform reported here.
            TrackingService.Instance.Initialize(applicationKey, DeviceInfo.Platform);
        }
    }
}
