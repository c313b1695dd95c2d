using System;
using System.Collections.ObjectModel;
using Common.SoldeDex.Abstractions;
using Common.SoldeDex.Enums;
#if OTHER_APP
using Common.SoldeDex.Resx;
#endif
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using VisualElement = Xamarin.Forms.VisualElement;

namespace Parents.SoldeDex.Views.Popups
{
	public partial class SelectionTypeOfCarePopup : BaseToolTipPopup
	{
		#region Fields

		/// <summary>
		/// Starts as AbsoluteLayout.AutoSize so the popup lays out at its natural size before
		/// ToolTipSizeChanged has measured any entry.
		/// </summary>
		private double _layoutBoundsWidth = AbsoluteLayout.AutoSize;
		/// <summary>
		/// Only ever grows: a later, narrower measurement never shrinks the popup.
		/// </summary>
		private double _widestElement;
		private ObservableCollection<TypeOfCare<SiblingDayPartModel>> _typesOfCare;

		#endregion

        #region Properties

		public ObservableCollection<TypeOfCare<SiblingDayPartModel>> TypesOfCare
		{
			get => _typesOfCare;
			set
			{
				// Skips the change notifications when the same collection is assigned again.
				if (Equals(TypesOfCare, value))
					return;
				_typesOfCare = value;
		        OnPropertyChanged();
		        OnPropertyChanged(nameof(TypesOfCare));
			}
		}

		#endregion

		#region Constructors

		public SelectionTypeOfCarePopup(ObservableCollection<TypeOfCare<SiblingDayPartModel>> typesOfCare, VisualElement tappedElement, ToolTipPosition toolTipPosition = ToolTipPosition.Left)
			: base(tappedElement, toolTipPosition)
		{
			// Turns off the iOS safe area so the popup can position itself over the whole screen.
			On<iOS>().SetUseSafeArea(false);
			// Set before InitializeComponent so the XAML binding to TypesOfCare finds the
			// collection when it is first built.
			TypesOfCare = typesOfCare;
			InitializeComponent();
		}

		#endregion

		#region Private Methods

		private void BackgroundTapped(object sender, EventArgs e)
		{
			PopupNavigation.Instance.PopAsync();
		}

		private void ToolTipSizeChanged(object sender, EventArgs e)
		{
			foreach (var type in TypesOfCareCollection.Children)
			{
				switch (type)
				{
					case Grid results:
					{
						foreach (var view in results.Children)
						{
							if (view is Common.SoldeDex.Controls.CheckBoxWithText typeText && typeText.Width > _widestElement)
							{
								_widestElement = typeText.Width;
							}
							else if (view is StackLayout stack)
							{
								foreach (var typeView in stack.Children)
								{
									if (!(typeView is Common.SoldeDex.Controls.CheckBoxWithText benefitText))
										continue;
									// Child rows have a left padding of 20 in the XAML, so a child
									// checkbox 100 wide counts as 120.
									if (benefitText.Width + benefitText.Padding.HorizontalThickness > _widestElement)
										_widestElement = benefitText.Width + benefitText.Padding.HorizontalThickness;
								}
							}
						}

						break;
					}
				}
			}

			ToolTipView = TypeOfCareSelection;
			// The height stays AutoSize, so only the width follows the widest entry.
			SpecificSize = new Size(_widestElement, AbsoluteLayout.AutoSize);
			// LayoutBounds is bound in the XAML; this notification makes the popup re-read the new
			// size.
			OnPropertyChanged(nameof(LayoutBounds));
		}

		/// <summary>
		/// The following method captures the scenario where the user taps on the popup but not the close button
		/// Through this handler we stop the popup from closing
		/// </summary>
		private void TypeOfCareSelectionTapped(object sender, EventArgs e)
		{
			// doing nothing when we touch our popup
		}

		#endregion

	}
}
