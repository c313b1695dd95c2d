/*
 * Maps view models to Xamarin.Forms pages and drives navigation with a stack of view models. Most
 * navigation steps dispose the current top view model, change the stack, then resolve the page for
 * the new top, bind it and swap it in as the only child of a single ViewManagerPage host. Pages
 * come from a dictionary of singleton instances, checked first, or from a child service container
 * per view-model type. SetMainPage must run before any other navigation, because it creates the
 * host that SetContent writes into. The dialog helpers show alerts on the application's current
 * main page.
 */
using SelviLia.Framework.Mobile.UI.ViewModels;
using SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail;
using SelviLia.Framework.Mobile.UI.Views;
using SelviLia.Framework.Mobile.UI.Views.MasterDetail;
using SelviLia.Framework.Extensibility;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Action = System.Action;

namespace SelviLia.Framework.Mobile.UI.Managers
{
    public class ViewManager
    {
        #region Constants

        /// <summary>
        /// Used whenever no view name is given; RegisterView and Resolve must use the same name to
        /// match.
        /// </summary>
        private const string DefaultViewName = "default";

        #endregion

        #region Private Fields

        /// <summary>
        /// Runs on the host page in SetMainPage and again on every page before it is shown.
        /// </summary>
        private readonly Action<Page> _initializationAction;
        /// <summary>
        /// Holds one child container per view-model type, keyed by the type's full name.
        /// </summary>
        private readonly ServiceContainer _serviceContainer = new ServiceContainer();
        /// <summary>
        /// Resolve checks this first, so a singleton page overrides any RegisterView entry for the
        /// same view-model type.
        /// </summary>
        private readonly IDictionary<Type, Page> _views = new Dictionary<Type, Page>();
        /// <summary>
        /// Null until SetMainPage runs.
        /// </summary>
        private ViewManagerPage _view;

        #endregion

        #region Constructors

        public ViewManager(Action<Page> initializationAction = null)
        {
            History = new Stack<ViewModelBase>();
            _initializationAction = initializationAction;
        }

        #endregion

        #region Properties

        public ViewModelBase CurrentViewModel { get; set; }
        /// <summary>
        /// The top is the shown view model and the bottom is the root that PopToRoot keeps.
        /// </summary>
        public Stack<ViewModelBase> History { get; set; }

        public MasterDetailViewModel GetMasterDetailView
        {
            // Throws NotImplementedException when no MasterDetailViewModel was registered in the
            // default container, for example before RegisterMasterView.
            get { return ServiceContainerManager.Default.Resolve<MasterDetailViewModel>() ?? throw new NotImplementedException(); }
        }

        #endregion

        #region Public Methods

        public void RegisterView<TView, TViewModel>(string viewName = DefaultViewName) where TView : Page, new() where TViewModel : class
        {
            var modelName = typeof(TViewModel).FullName;
            // The child is created on first use, so several named views for one view model share
            // one child container.
            var serviceContainer = _serviceContainer.GetChild(modelName);
            if (serviceContainer == null)
            {
                serviceContainer = new ServiceContainer();
                _serviceContainer.AddChild(modelName, serviceContainer);
            }

            serviceContainer.Register<Page, TView>(viewName);
        }

        public void RegisterSingletonView<TView, TViewModel>(TView view = null, string viewName = DefaultViewName) where TView : Page, new() where TViewModel : class
        {
            // The first registration wins: later calls for the same view-model type are ignored,
            // even with a different view, and viewName is never used.
            if (!_views.ContainsKey(typeof(TViewModel)))
            {
                if (view == null)
                    view = new TView();

                _views.Add(typeof(TViewModel), view);
            }
        }

        public void RegisterMasterView<TView, TViewModel>(TViewModel masterViewModel, MasterBehavior masterBehavior = MasterBehavior.Default) where TView : Page, new() where TViewModel : MasterViewModel
        {
            // Registers the master page and the CustomMasterPage host, then puts both view models
            // in the default container, where GetMasterDetailView finds the detail one.
            this.RegisterSingletonView<TView, TViewModel>();
            this.RegisterSingletonView<CustomMasterPage, MasterDetailViewModel>();
            ServiceContainerManager.Default.Register(masterViewModel);
            ServiceContainerManager.Default.Register(new MasterDetailViewModel(masterViewModel, masterBehavior));
        }

        public Page Resolve(ViewModelBase viewModel, string viewName = DefaultViewName)
        {
            // The lookup uses the runtime type, so a derived view model needs its own
            // registration.
            if (!_views.TryGetValue(viewModel.GetType(), out var page))
            {
                var childContainer = _serviceContainer.GetChild(viewModel.GetType().FullName);
                if (childContainer == null)
                    throw new ArgumentException(string.Format("Container for {0} is not registered", viewModel.GetType().FullName));

                page = ((ServiceContainer) childContainer).ResolveDirectly<Page>(viewName);
            }

            return page;
        }

        //Is Default root view
        public void SetMainPage<TViewModel>(TViewModel viewModel = default) where TViewModel : ViewModelBase
        {
            if (viewModel == null)
            {
                //Resolve Service
                viewModel = ServiceContainerManager.Default.Resolve<TViewModel>();
            }

            // A new host is made on each call, but History is not cleared, so the new view model
            // is pushed on top of any earlier entries.
            _view = new ViewManagerPage();

            _initializationAction?.Invoke(_view);

            Push(viewModel, DefaultViewName);
        }

        public void SetMasterDetailView()
        {
            this.SetMainPage(GetMasterDetailView);
        }

        public void Push<TViewModel>(TViewModel viewModel = default, string viewName = DefaultViewName) where TViewModel : ViewModelBase
        {
            if (viewModel == null)
            {
                viewModel = ServiceContainerManager.Default.Resolve<TViewModel>();
            }

            // The outgoing view model is disposed but stays in History; popping back to it shows
            // it again and calls OnInitialize again.
            OnPeekViewDispose();
            History.Push(viewModel);
            PushViewInternal(viewModel, viewName);
        }

        public bool Pop(int count = 1)
        {
            // The root is never popped, so this returns false when History holds one entry or
            // none.
            if (History.Count > 1)
            {
                // A count larger than the depth stops at the root: with 3 entries, Pop(5) pops 2
                // and shows the root. Pop(0) disposes nothing and shows the current top again.
                for (var i = 0; i < count && History.Count > 1; i++)
                {
                    OnPeekViewDispose();
                    History.Pop();
                }

                // Shown again under the default view name, whatever name it was first pushed with.
                PushViewInternal(History.Peek());
                return true;
            }

            return false;
        }

        public void ReplaceView(ViewModelBase detailViewModel)
        {
            OnPeekViewDispose();
            // Stack.Pop throws InvalidOperationException when History is empty.
            History.Pop();
            History.Push(detailViewModel);
            PushViewInternal(detailViewModel);
        }

        public void PopToRoot()
        {
            OnPeekViewDispose();

            // A Stack enumerates from top to bottom, so Last() is the root. Only the top was
            // disposed; the entries between are dropped.
            var rootViewModel = History.Last();
            History.Clear();
            History.Push(rootViewModel);
            PushViewInternal(rootViewModel);
        }

        public void PopTo<TViewModel>() where TViewModel : ViewModelBase
        {
            var viewModel = History.Peek();

            // Stops at the first entry of exactly TViewModel or at the root. With no match, the
            // root is shown; a matching top is not disposed.
            while (viewModel?.GetType() != typeof(TViewModel) && History.Count > 1)
            {
                OnPeekViewDispose();
                History.Pop();
                viewModel = History.Peek();
            }

            PushViewInternal(viewModel);
        }

        public void RestartFrom(ViewModelBase viewModel)
        {
            OnPeekViewDispose();
            History.Clear();
            // History is empty here, so Push disposes nothing more and the view model becomes the
            // new root.
            Push(viewModel);
        }

        #endregion

        #region Private Methods

        private void PushViewInternal<TViewModel>(TViewModel viewModel, string viewName = DefaultViewName) where TViewModel : ViewModelBase
        {
            // Runs on every display, including when a view model is shown again after a pop.
            viewModel.OnInitialize();
            var view = Resolve(viewModel, viewName);
            view.BindingContext = viewModel;
            _initializationAction?.Invoke(view);
            SetContent(view);
            CurrentViewModel = viewModel;
        }

        private void OnPeekViewDispose()
        {
            if (History.Any())
            {
                History.Peek()?.Dispose();
            }
        }

        #endregion

        #region Dialog Helpers

        /// <summary>
        /// async void: the caller cannot await or observe when the alert closes.
        /// </summary>
        public async void ShowAlert(string title, string message, string ok)
        {
            await Application.Current.MainPage.DisplayAlert(title, message, ok);
        }

        public async Task<bool> ShowAlert(string title, string message, string ok, string cancel)
        {
            return await Application.Current.MainPage.DisplayAlert(title, message, ok, cancel);
        }

        public async void ShowAlertThenExecuteAction(string title, string message, string ok, Action onOkAction)
        {
            await Application.Current.MainPage.DisplayAlert(title, message, ok);
            // Runs only after the alert is dismissed.
            onOkAction();
        }

        public async void ShowAlertThenExecuteAction(string title, string message, string ok, string cancel, Action onOkAction)
        {
            var result = await Application.Current.MainPage.DisplayAlert(title, message, ok, cancel);

            // DisplayAlert returns true only when the accept button is chosen.
            if (result)
                onOkAction();
        }

        public async Task<string> ShowAlertDisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return await Application.Current.MainPage.DisplayActionSheet(title, cancel, destruction, buttons);
        }

        #endregion

        private void SetContent(Page view)
        {
            // The new page is added and selected before the old one is removed, then fades from
            // opacity 0 to 1 over 200 ms.
            _view.Children.Add(view);
            view.Opacity = 0;
            view.FadeTo(1, 200, Easing.SpringIn);
            _view.SelectedItem = _view.Children.Last();

            // After the add there are two children, so the old page is removed and one remains.
            if (_view.Children.Count > 1)
                _view.Children.Remove(_view.Children.First());

            // Only the first display after SetMainPage installs the host as MainPage; later
            // displays just change its children.
            if (Application.Current.MainPage != _view)
            {
                SetView(_view);
            }
        }

        private void SetView(Page view)
        {
            Application.Current.MainPage= view;
        }
    }
}
