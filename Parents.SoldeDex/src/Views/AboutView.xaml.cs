/*
 * Page that listens for signals only while visible and re-measures its About element after a
 * GetAboutSignal completes.
 */
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using InvalidationTrigger = Xamarin.Forms.Internals.InvalidationTrigger;

namespace Parents.SoldeDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutView : ContentPage
	{
		public AboutView()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Paired with ClearListeners in OnDisappearing, so the dispatcher holds no listeners
			// for this page while it is hidden.
			ServiceContainerManager.Default.Resolve<SignalDispatcher>()
				.InitializeListeners(this);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			ServiceContainerManager.Default.Resolve<SignalDispatcher>()
				.ClearListeners(this);

			if (BindingContext is AboutViewModel model)
			{
				// This runs on every disappearance, so a page shown again keeps the disposed model
				// unless BindingContext is replaced.
				model.Dispose();
			}
		}

		[SignalListener(ExecutionStage.After)]
		void GetAboutSignalOnSuccess(GetAboutSignal signal)
		{
			// The re-measure is queued onto the main thread, where Xamarin.Forms layout work must
			// run.
			Device.BeginInvokeOnMainThread(() => About.InvalidateMeasureNonVirtual(InvalidationTrigger.MeasureChanged));
		}
	}
}
