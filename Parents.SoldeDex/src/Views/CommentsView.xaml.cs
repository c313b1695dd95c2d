/*
 * Hosts a comments page whose view model is taken from the binding context each time it appears
 * and disposed when it disappears. RefreshAsync switches to the main thread and, for a
 * GroupMessageViewModel payload, sets that as the view model's message and reinitializes it.
 */
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using System;
using System.Threading.Tasks;
using Parents.SoldeDex.ViewModels.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
	/// <summary>
	///   Interaction logic for CommentsView.xaml
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CommentsView : ICommentsPage
	{
		#region Fields
		private CommentsViewModel _viewModel;
		#endregion

		#region Constructors
		public CommentsView()
		{
			InitializeComponent();
		}
		#endregion

		#region Methods

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// This cast throws if the binding context is not a CommentsViewModel, and it is read
			// again on every appearance.
			_viewModel = (CommentsViewModel)BindingContext;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			_viewModel.Dispose();
		}
		public Task RefreshAsync(Enum reason, object payload=null)
		{
			// Runs on the main thread; any payload other than a GroupMessageViewModel is
			// ignored.
			return Device.InvokeOnMainThreadAsync(() =>
			{
				if (payload is GroupMessageViewModel value)
				{
					_viewModel.Message = value;
					_viewModel.OnInitialize();
				}
			});
		}
		#endregion

	}
}
