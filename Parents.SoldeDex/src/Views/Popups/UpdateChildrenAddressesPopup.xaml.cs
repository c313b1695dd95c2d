/*
 * A popup that gathers a new street address and a set of children, then sends that address for
 * those children as a signal. The constructor takes the city choices and the children to list.
 * Each child checkbox adds or removes that child's id in SelectedChildIds. Pressing update checks
 * the fields, the selection and the city, dispatches an UpdateChildrenAddressesSignal carrying the
 * parent profile id, and closes the popup.
 */
using System;
using System.Collections.Generic;
using Common.SoldeDex.Abstractions;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Signaling;
using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Services;
using Parents.SoldeDex.Signals;
using Parents.SoldeDex.ViewModels.Entities;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Parents.SoldeDex.Views.Popups;

public partial class UpdateChildrenAddressesPopup : BasePopup
{
    #region Bindable Fields

    private ValidationManager _validationManager;
    string _street;
    string _houseNumber;
    string _houseNumberAddition;
    string _zipcode;
    List<string> _cities;
    string _city;
    List<UserEntityViewModel> _children;
    List<int> _selectedChildIds;

    #endregion

    #region Bindable Properties

    /// <summary>
    /// Each bindable setter returns early when the value is unchanged. Otherwise it raises a change
    /// for its own name and also for null, which bindings treat as every property having changed.
    /// </summary>
    public ValidationManager ValidationManager
    {
        get => _validationManager;
        set
        {
            if (Equals(_validationManager, value)) return;
            _validationManager = value;
            OnPropertyChanged();
            OnPropertyChanged(null);
        }
    }

    public string Street
    {
        get => _street;
        set
        {
            if (string.Equals(_street, value, StringComparison.Ordinal)) return;
            _street = value;
            OnPropertyChanged();
            OnPropertyChanged(null);
        }
    }

    public string HouseNumber
    {
        get => _houseNumber;
        set
        {
            if (string.Equals(_houseNumber, value, StringComparison.Ordinal)) return;
            _houseNumber = value;
            OnPropertyChanged();
            OnPropertyChanged(null);
        }
    }

    public string HouseNumberAddition
    {
        get => _houseNumberAddition;
        set
        {
            if (string.Equals(_houseNumberAddition, value, StringComparison.Ordinal)) return;
            _houseNumberAddition = value;
            OnPropertyChanged();
            OnPropertyChanged(null);
        }
    }

    public string Zipcode
    {
        get => _zipcode;
        set
        {
            if (string.Equals(_zipcode, value, StringComparison.Ordinal)) return;
            _zipcode = value;
            OnPropertyChanged();
            OnPropertyChanged(null);
        }
    }

    public List<string> Cities
    {
        get => _cities;
        set
        {
            // Equals on lists compares references, so assigning the same list instance with
            // altered contents raises no notification.
            if (Equals(Cities, value)) return;
            _cities = value;
            OnPropertyChanged(null);
            OnPropertyChanged();
        }
    }

    public string City
    {
        get => _city;
        set
        {
            if (string.Equals(_city, value, StringComparison.Ordinal)) return;
            _city = value;
            OnPropertyChanged();
            OnPropertyChanged(null);
        }
    }

    public List<UserEntityViewModel> Children
    {
        get => _children;
        set
        {
            if (Equals(Children, value)) return;
            _children = value;
            OnPropertyChanged(null);
            OnPropertyChanged();
        }
    }

    public List<int> SelectedChildIds
    {
        get => _selectedChildIds;
        set
        {
            if (Equals(SelectedChildIds, value)) return;
            _selectedChildIds = value;
            OnPropertyChanged(null);
            OnPropertyChanged();
        }
    }

    #endregion

    /// <summary>
    /// Resolved from the service container on every access, not stored in a field.
    /// </summary>
    public SignalDispatcher SignalDispatcher => ServiceContainerManager.Default.Resolve<SignalDispatcher>();

    public UpdateChildrenAddressesPopup(List<string> cities, List<UserEntityViewModel> children)
    {
        // The iOS safe-area setting is turned off before the XAML is loaded.
        On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(false);
        InitializeComponent();
        // ControlPopup is created by InitializeComponent, so its system padding can only be
        // cleared after that call.
        if (Device.RuntimePlatform == Device.iOS)
            ControlPopup.HasSystemPadding = false;

        Cities = cities;
        Children = children;

        // Starts empty and is then changed in place by ChildOnSelectionChanged. Those in-place
        // changes raise no property notification.
        SelectedChildIds = new List<int>();
        // Validation fails for empty fields, using the localized text under the
        // "ValidationEmptyField" key as the message.
        ValidationManager = new ValidationManager
        {
            EmptyStringValidator =
            {
                Error = AppResourcesService.Instance.GetValue("ValidationEmptyField")
            }
        };
    }

    #region Events

    void OnUpdateClicked(object sender, EventArgs e)
    {
        // Returns silently, leaving the popup open, when a field fails validation, no child is
        // checked, or no city is chosen.
        if (!ValidationManager.Validate() || SelectedChildIds.Count == 0 || City == null)
            return;

        // The signal needs the parent's id, read from the profile held by ParentManager.
        var parentManager = ServiceContainerManager.Default.Resolve<ParentManager>();
        SignalDispatcher.SendSignal(new UpdateChildrenAddressesSignal(
            parentManager.ParentProfile.Id, SelectedChildIds, Street, HouseNumber, HouseNumberAddition, Zipcode, City));
        // Closes the popup right after dispatching the signal; the returned task is not awaited.
        PopupNavigation.Instance.PopAsync();
    }

    void OnCancelClicked(object sender, EventArgs e)
    {
        PopupNavigation.Instance.PopAsync();
    }

    void ChildOnSelectionChanged(object sender, CheckedChangedEventArgs e)
    {
        // Each checkbox's BindingContext is expected to be the UserEntityViewModel of the child it
        // represents.
        var entity = (sender as CheckBox)?.BindingContext as UserEntityViewModel;

        // e.Value is true when the box becomes checked. Unchecking removes one occurrence of that
        // child's id.
        if (e.Value)
            SelectedChildIds.Add(entity.Id);
        else
            SelectedChildIds.Remove(entity.Id);
    }

    #endregion
}
