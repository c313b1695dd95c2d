/*
 * Holds display state for one menu item: a badge identifier and a counter that notify bindings
 * only when their value really changes. The column widths and layout option are static, so every
 * instance shares them. SetMenuTemplate sets those shared values once for all menu items. The
 * instance properties only read them back and raise no change notice, so SetMenuTemplate has to
 * run before views bind to them.
 */
using Xamarin.Forms;
using System;
using FFImageLoading.Extensions;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Base;
using SelviLia.Framework.Mobile.UI.ViewModels.MasterDetail;
using SelviLia.Framework.Ui.ViewModel;
using Parents.SoldeDex.Communication.RestService.Exceptions;
using Parents.SoldeDex.Enums;
using Parents.SoldeDex.Services;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Common.SoldeDex.Services;
using Parents.SoldeDex.Managers;
using Common.SoldeDex.Signals;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.Utils;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.ViewModels
{
    public class BaseMenuViewModel : BaseViewModel, IDisposable
    {
        private string _badgesIdentifier;
        /// <summary>
        /// Static, so one SetMenuTemplate call applies to every menu view model rather than to a
        /// single instance.
        /// </summary>
        private static GridLength _gridWidthFirst;
        private static GridLength _gridWidthSecond;
        private static LayoutOptions _layoutOption;
        private int _menuCounter;

        public BaseMenuViewModel(string title, string menuTitle = null)
            : base(title, menuTitle)
        {
            // The field starts as null, and the ordinal comparison treats null and empty as
            // different, so this first assignment does raise a change notice.
            BadgesIdentifier = string.Empty;
        }

        public string BadgesIdentifier
        {
            get
            {
                return _badgesIdentifier;
            }
            set
            {
                if (string.Equals(_badgesIdentifier, value, StringComparison.Ordinal))
                {
                    return;
                }
                _badgesIdentifier = value;
                OnPropertyChanged("BadgesIdentifier");
            }
        }

        public GridLength GridWidthFirst => _gridWidthFirst;

        public int MenuCounter
        {
            get => _menuCounter;
            set
            {
                if (_menuCounter != value)
                {
                    _menuCounter = value;
                    OnPropertyChanged(nameof(MenuCounter));
                }
            }
        }

        public GridLength GridWidthSecond => _gridWidthSecond;

        public LayoutOptions LayoutOption => _layoutOption;

        public static void SetMenuTemplate(double widthFirst, double widthSecond, LayoutOptions layoutOption)
        {
            // The double arguments convert implicitly to absolute GridLength values.
            _gridWidthFirst = widthFirst;
            _gridWidthSecond = widthSecond;
            _layoutOption = layoutOption;
        }

        public override void OnInitialize()
        {
            base.Initialize();
        }

        public virtual void Dispose()
        {
            base.Dispose();
        }
    }
}
