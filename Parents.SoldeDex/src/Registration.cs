/*
 * Sets up the app at startup, choosing brand-specific text, resources, culture and colours from
 * the root application reported by AppResourcesService. The constructor maps that value to the
 * static Brand string and then calls RegisterInstances, SetTheme and RegisterListeners in that
 * order. The order is required: RegisterInstances creates the dispatcher and fills a new default
 * service container, and the other two methods resolve managers from that container. Every switch
 * here covers the same nine root applications and throws ArgumentOutOfRangeException for any other
 * value.
 */
using System;
using System.Globalization;
using Common.SoldeDex.Enums;
using Parents.SoldeDex.Communication;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Resources;
using Parents.SoldeDex.Services;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Native.Resources;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.UI.Managers;
using Xamarin.Forms;

namespace Parents.SoldeDex
{
    public class Registration
    {
        /// <summary>
        /// Created in RegisterInstances and used by RegisterListeners, so it stays null until
        /// RegisterInstances has run.
        /// </summary>
        private SignalDispatcher _signalDispatcher;

        /// <summary>
        /// Assigned in RegisterInstances and registered in the service container, so the instance
        /// resolved from the container is the one held here.
        /// </summary>
        public ViewManager ViewManager { get; set; }

        /// <summary>
        /// Static, so it is shared by all instances and overwritten by each constructor run.
        /// NannyService receives its value during registration.
        /// </summary>
        public static string Brand { get; private set; }

        public Registration()
        {
            // Read once and passed to RegisterInstances and SetTheme, so both see the same brand
            // for this run.
            var rootApplication = AppResourcesService.Instance.GetRootApplication();

            string lang;
            
            // For every case except PRIRINO, the brand string is the enum member's name spelled
            // the same way.
            switch (rootApplication)
            {
                case RootApplications.Default:
                    lang = "Default";
                    break;
                case RootApplications.Jalrira:
                    lang = "Jalrira";
                    break;
                case RootApplications.Melnorex:
                    lang = "Melnorex";
                    break;
                case RootApplications.Telvevex:
                    lang = "Telvevex";
                    break;
                case RootApplications.Weldenix:
                    lang = "Weldenix";
                    break;
                case RootApplications.PrileTra:
                    lang = "PrileTra";
                    break;
                case RootApplications.Pelrevik:
                    lang = "Pelrevik";
                    break;
				case RootApplications.Fenmefen:
                    lang = "Fenmefen";
                    break;
                // The enum member is upper case but the brand string is "Pririno". Code comparing
                // Brand must use this exact casing.
                case RootApplications.PRIRINO:
                    lang = "Pririno";
                    break;
                default:
                    // Throwing here ends the constructor before Brand is assigned, so Brand keeps
                    // whatever value it had before.
                    throw new ArgumentOutOfRangeException();
            }

            // Must be set before RegisterInstances, because NannyService is constructed with Brand
            // there.
            Brand = lang;

            // Resolves the platform's IDisplayManager through Xamarin.Forms DependencyService. The
            // density it returns is not kept here, and the call runs before any view, container or
            // theme setup.
            var displayManager = DependencyService.Get<IDisplayManager>();
            displayManager.GetDisplayDensity();
            
            RegisterInstances(rootApplication);
            SetTheme(rootApplication);
            RegisterListeners();
        }

        private void RegisterInstances(RootApplications rootApplication)
        {
            // The callback receives a page p and wraps it in a new NavigationPage with a red
            // background.
            ViewManager = new ViewManager(p =>
            {
                new NavigationPage(p).BackgroundColor = Color.Red;
            });

            var uiManager = new UiManager();

            // The dispatcher gets the same UiManager instance that is registered in the container
            // below, so both refer to one object.
            _signalDispatcher = new SignalDispatcher(uiManager);

            // Assigns a new container as the default. All Register and Resolve calls in this
            // class, including those in SetTheme and RegisterListeners, go through this instance.
            ServiceContainerManager.Default = new ServiceContainer();

            ServiceContainerManager.Default.Register(ViewManager);
            ServiceContainerManager.Default.Register(_signalDispatcher);
            ServiceContainerManager.Default.Register(uiManager);

            CultureInfo culture;

            // TranslateExtension.Initialize receives the brand's own resource type and returns the
            // culture that translations will use. For example, Melnorex maps to
            // MelnorexAppResources.
            switch (rootApplication)
            {
                case RootApplications.Default:
                    culture = TranslateExtension.Initialize(typeof(SoldeDexAppResources));
                    break;
                case RootApplications.Jalrira:
                    culture = TranslateExtension.Initialize(typeof(JalriraAppResources));
                    break;
                case RootApplications.Melnorex:
                    culture = TranslateExtension.Initialize(typeof(MelnorexAppResources));
                    break;
                case RootApplications.Telvevex:
                    culture = TranslateExtension.Initialize(typeof(TelvevexAppResources));
                    break;
                case RootApplications.Weldenix:
                    culture = TranslateExtension.Initialize(typeof(WeldenixAppResources));
                    break;
                case RootApplications.PrileTra:
                    culture = TranslateExtension.Initialize(typeof(PrileTraAppResources));
                    break;
                case RootApplications.Pelrevik:
                    culture = TranslateExtension.Initialize(typeof(PelrevikAppResources));
                    break;
				case RootApplications.Fenmefen:
                    culture = TranslateExtension.Initialize(typeof(FenmefenAppResources));
                    break;
                case RootApplications.PRIRINO:
                    culture = TranslateExtension.Initialize(typeof(PririnoAppResources));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Stores the culture before the language name is read from the resource classes below.
            AppResourcesService.Instance.SetCulture(culture);

            string languageName;

            // Reads the root application again from the service instead of using the parameter. It
            // comes from the same source, so it is expected to select the same brand.
            // TwoLetterISOLanguageName reduces a culture such as fr-FR to "fr".
            switch (AppResourcesService.Instance.GetRootApplication())
            {
                case RootApplications.Default:
                    languageName = SoldeDexAppResources.Culture.TwoLetterISOLanguageName;
                    break;
                case RootApplications.Jalrira:
                    languageName = JalriraAppResources.Culture.TwoLetterISOLanguageName;
                    break;
                case RootApplications.Melnorex:
                    languageName = MelnorexAppResources.Culture.TwoLetterISOLanguageName;
                    break;
                case RootApplications.Telvevex:
                    languageName = TelvevexAppResources.Culture.TwoLetterISOLanguageName;
                    break;
                case RootApplications.Weldenix:
                    languageName = WeldenixAppResources.Culture.TwoLetterISOLanguageName;
                    break;
                case RootApplications.PrileTra:
                    languageName = PrileTraAppResources.Culture.TwoLetterISOLanguageName;
                    break;
                case RootApplications.Pelrevik:
                    languageName = PelrevikAppResources.Culture.TwoLetterISOLanguageName;
                    break;
				case RootApplications.Fenmefen:
                    languageName = FenmefenAppResources.Culture.TwoLetterISOLanguageName;
                    break;
                case RootApplications.PRIRINO:
                    languageName = PririnoAppResources.Culture.TwoLetterISOLanguageName;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Each manager is registered once here. RegisterListeners and SetTheme resolve them
            // later by type, so a manager removed from this list would fail those lookups.
            // NannyService gets the root application, the two-letter language name and Brand, and
            // PushManager gets the root application.
            ServiceContainerManager.Default.Register(new MenuManager());
            ServiceContainerManager.Default.Register(new ErrorManager());
            ServiceContainerManager.Default.Register(new NannyService(rootApplication, languageName, Brand));
            ServiceContainerManager.Default.Register(new ParentManager());
            ServiceContainerManager.Default.Register(new ChilldManager());
            ServiceContainerManager.Default.Register(new MediaManager());
            ServiceContainerManager.Default.Register(new OrganizationManager());
            ServiceContainerManager.Default.Register(new ContactPersonManager());
            ServiceContainerManager.Default.Register(new GalleryManager());
            ServiceContainerManager.Default.Register(new ApplicationThemeManager());
            ServiceContainerManager.Default.Register(new MessagesManager());
            ServiceContainerManager.Default.Register(new PushManager(rootApplication));
            ServiceContainerManager.Default.Register(new FileManager());
            ServiceContainerManager.Default.Register(new TimerManager());
            ServiceContainerManager.Default.Register(new FinanceManager());
            ServiceContainerManager.Default.Register(new DocumentsManager());
        }

        /// <summary>
        /// Must run after RegisterInstances, because it uses _signalDispatcher and resolves
        /// managers from the container filled there.
        /// </summary>
        private void RegisterListeners()
        {
            // Passes thirteen resolved managers to the dispatcher. MediaManager, NannyService and
            // ApplicationThemeManager are registered but are not among them.
            _signalDispatcher.InitializeListeners(
                ServiceContainerManager.Default.Resolve<ErrorManager>(),
                ServiceContainerManager.Default.Resolve<OrganizationManager>(),
                ServiceContainerManager.Default.Resolve<ContactPersonManager>(),
                ServiceContainerManager.Default.Resolve<ParentManager>(),
                ServiceContainerManager.Default.Resolve<ChilldManager>(),
                ServiceContainerManager.Default.Resolve<MenuManager>(),
                ServiceContainerManager.Default.Resolve<GalleryManager>(),
                ServiceContainerManager.Default.Resolve<MessagesManager>(),
                ServiceContainerManager.Default.Resolve<PushManager>(),
                ServiceContainerManager.Default.Resolve<FileManager>(),
                ServiceContainerManager.Default.Resolve<TimerManager>(),
                ServiceContainerManager.Default.Resolve<FinanceManager>(),
                ServiceContainerManager.Default.Resolve<DocumentsManager>());
        }

        /// <summary>
        /// Applies each brand's main colour as red, green and blue components, for example 11, 64,
        /// 176 for Melnorex. It also sets the home navigation bar title and records the brand on the
        /// theme manager.
        /// </summary>
        private void SetTheme(RootApplications rootApplication)
        {
            // This is the instance registered in RegisterInstances, so SetTheme must run after
            // that method, as the constructor arranges.
            var applicationThemeManager = ServiceContainerManager.Default.Resolve<ApplicationThemeManager>();

            switch (rootApplication)
            {
                // Default and Jalrira share SetDefault and set no home title of their own. Only
                // RootApplication tells them apart here.
                case RootApplications.Default:
                    applicationThemeManager.SetDefault();
                    applicationThemeManager.RootApplication = RootApplications.Default;
                    break;
                case RootApplications.Jalrira:
                    applicationThemeManager.SetDefault();
                    applicationThemeManager.RootApplication = RootApplications.Jalrira;
                    break;
                case RootApplications.Melnorex:
                    // Every branded case follows the same three steps: main colour, home title,
                    // then RootApplication on the theme manager.
                    applicationThemeManager.SetMainColor(11, 64, 176);
                    applicationThemeManager.SetHomeNavBarText("Bright Meadow");
                    applicationThemeManager.RootApplication = RootApplications.Melnorex;
                    break;
                case RootApplications.Telvevex:
                    applicationThemeManager.SetMainColor(255, 101, 50);
                    applicationThemeManager.SetHomeNavBarText("Telvevex");
                    applicationThemeManager.RootApplication = RootApplications.Telvevex;
                    break;
                case RootApplications.Weldenix:
                    applicationThemeManager.SetMainColor(151, 30, 130);
                    applicationThemeManager.SetHomeNavBarText("Little Castle");
                    applicationThemeManager.RootApplication = RootApplications.Weldenix;
                    break;
                case RootApplications.PrileTra:
                    applicationThemeManager.SetMainColor(237, 93, 17);
                    applicationThemeManager.SetHomeNavBarText("Sunny House");
                    applicationThemeManager.RootApplication = RootApplications.PrileTra;
                    break;
                case RootApplications.Pelrevik:
                    applicationThemeManager.SetMainColor(0, 103, 173);
                    applicationThemeManager.SetHomeNavBarText("Pelrevik");
                    applicationThemeManager.RootApplication = RootApplications.Pelrevik;
                    break;
				case RootApplications.Fenmefen:
                    applicationThemeManager.SetMainColor(35, 54, 111);
                    applicationThemeManager.SetHomeNavBarText("Fenmefen");
                    applicationThemeManager.RootApplication = RootApplications.Fenmefen;
                    break;
                case RootApplications.PRIRINO:
                    applicationThemeManager.SetMainColor(0, 151, 221);
                    // The home title is upper case, while the Brand string for this case is
                    // "Pririno".
                    applicationThemeManager.SetHomeNavBarText("PRIRINO");
                    applicationThemeManager.RootApplication = RootApplications.PRIRINO;
                    break;
                default:
                    // Unlike the other switches, this throw includes the parameter name and the
                    // unrecognised value.
                    throw new ArgumentOutOfRangeException(nameof(rootApplication), rootApplication, null);
            }
        }
    }
}
