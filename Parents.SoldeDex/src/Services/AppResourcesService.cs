/*
 * Picks the string resources and culture of one of several root applications and serves lookups
 * from them through one lazily created shared instance. Init records the application once, and
 * every other public method throws until Init has run. After that, each method switches on the
 * recorded value to reach that application's generated resource class. GetValue chains
 * GetResourceManager and GetCulture, so each lookup uses the manager and the culture of the same
 * application. SetCulture assigns the Culture of the same class that GetCulture reads. The stored
 * application and the initialized flag are the only state, shared by every caller of Instance.
 */
using System;
using System.Globalization;
using System.Resources;
using Common.SoldeDex.Enums;
using Common.SoldeDex.Services;
using Parents.SoldeDex.Resources;

namespace Parents.SoldeDex.Services
{
    public sealed class AppResourcesService : IAppResourcesService
    {
        #region Singleton.
        /// <summary>
        /// Created on the first read of Instance and returned for every later read.
        /// </summary>
        private static IAppResourcesService _instance;
        public static IAppResourcesService Instance => _instance ?? (_instance = new AppResourcesService());
        #endregion

        /// <summary>
        /// Both are written only by Init, and _isInitialized is checked before any other public
        /// method uses _rootApplication.
        /// </summary>
        private RootApplications _rootApplication;
        private bool _isInitialized;

        private const string AlreadyInitializedErrorMessage = "ResourceManagersService has already been initialized.";
        private const string NotInitializedErrorMessage = "ResourceManagersService has not been initialized.";
        private const string ProjectNotImplementedErrorMessageFormat = "Project {0} has not been implemented.";

        /// <summary>
        /// Only the first call takes effect. Init(SoldeDex) followed by Init(Pririno) leaves
        /// SoldeDex in place, because the second call returns at the flag check without touching
        /// _rootApplication.
        /// </summary>
        public void Init(RootApplications rootApplication)
        {
            if (_isInitialized)
                return;

            _rootApplication = rootApplication;
            _isInitialized = true;
        }

        public RootApplications GetRootApplication()
        {
            if (!_isInitialized)
                throw new Exception(NotInitializedErrorMessage);

            return _rootApplication;
        }

        /// <summary>
        /// Maps the recorded application to its resource class's ResourceManager. A value outside
        /// the nine listed cases, such as an integer cast to the enum, reaches the default branch
        /// and throws with the recorded value attached.
        /// </summary>
        public ResourceManager GetResourceManager()
        {
            if (!_isInitialized)
                throw new Exception(NotInitializedErrorMessage);

            switch (_rootApplication)
            {
                case RootApplications.SoldeDex:
                    return SoldeDexAppResources.ResourceManager;
                case RootApplications.Jalrira:
                    return JalriraAppResources.ResourceManager;
                case RootApplications.Melnorex:
                    return MelnorexAppResources.ResourceManager;
                case RootApplications.TelveVex:
                    return TelvevexAppResources.ResourceManager;
                case RootApplications.WeldeNix:
                    return WeldenixAppResources.ResourceManager;
                case RootApplications.PrileTra:
                    return PrileTraAppResources.ResourceManager;
                case RootApplications.Pelrevik:
                    return PelrevikAppResources.ResourceManager;
                case RootApplications.Fenmefen:
                    return FenmefenAppResources.ResourceManager;
                case RootApplications.Pririno:
                    return PririnoAppResources.ResourceManager;
                default:
                    throw new ArgumentOutOfRangeException(nameof(RootApplications), _rootApplication, null);
            }
        }

        /// <summary>
        /// GetResourceManager is called outside the try, so a call before Init still throws. Only
        /// failures inside GetString become an empty string. A missing key is not such a failure:
        /// ResourceManager.GetString returns null for it, and that null is passed back unchanged.
        /// </summary>
        public string GetValue(string key)
        {
            var resourceManager = GetResourceManager();

            try
            {
                return resourceManager.GetString(key, GetCulture());
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same nine-way mapping as GetResourceManager, so the culture and the manager
        /// always come from the same generated class.
        /// </summary>
        public CultureInfo GetCulture()
        {
            if (!_isInitialized)
                throw new Exception(NotInitializedErrorMessage);

            switch (_rootApplication)
            {
                case RootApplications.SoldeDex:
                    return SoldeDexAppResources.Culture;
                case RootApplications.Jalrira:
                    return JalriraAppResources.Culture;
                case RootApplications.Melnorex:
                    return MelnorexAppResources.Culture;
                case RootApplications.TelveVex:
                    return TelvevexAppResources.Culture;
                case RootApplications.WeldeNix:
                    return WeldenixAppResources.Culture;
                case RootApplications.PrileTra:
                    return PrileTraAppResources.Culture;
                case RootApplications.Pelrevik:
                    return PelrevikAppResources.Culture;
                case RootApplications.Fenmefen:
                    return FenmefenAppResources.Culture;
                case RootApplications.Pririno:
                    return PririnoAppResources.Culture;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Sets the culture only on the class of the recorded application. The other applications'
        /// resource classes keep whatever culture they had.
        /// </summary>
        public void SetCulture(CultureInfo cultureInfo)
        {
            if (!_isInitialized)
                throw new Exception(NotInitializedErrorMessage);

            switch (_rootApplication)
            {
                case RootApplications.SoldeDex:
                    SoldeDexAppResources.Culture = cultureInfo;
                    break;
                case RootApplications.Jalrira:
                    JalriraAppResources.Culture = cultureInfo;
                    break;
                case RootApplications.Melnorex:
                    MelnorexAppResources.Culture = cultureInfo;
                    break;
                case RootApplications.TelveVex:
                    TelvevexAppResources.Culture = cultureInfo;
                    break;
                case RootApplications.WeldeNix:
                    WeldenixAppResources.Culture = cultureInfo;
                    break;
                case RootApplications.PrileTra:
                    PrileTraAppResources.Culture = cultureInfo;
                    break;
                case RootApplications.Pelrevik:
                    PelrevikAppResources.Culture = cultureInfo;
                    break;
                case RootApplications.Fenmefen:
                    FenmefenAppResources.Culture = cultureInfo;
                    break;
                case RootApplications.Pririno:
                    PririnoAppResources.Culture = cultureInfo;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
