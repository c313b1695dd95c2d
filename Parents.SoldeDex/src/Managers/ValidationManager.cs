using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.UI.Managers;
using SelviLia.Framework.Mobile.Utils.Validations;
using Parents.SoldeDex.CustomControls;
using Parents.SoldeDex.Services;

namespace Parents.SoldeDex.Managers
{
    /// <summary>
    /// Validates the input controls bound to it (through their ValidationManager property) and the
    /// extra rules a form adds. Each control shows its own error while it is invalid.
    /// </summary>
    public class ValidationManager
    {
        private readonly List<IValidatableControl> _controls = new List<IValidatableControl>();
        private readonly List<Tuple<IValidator, Func<bool>>> _otherValidators = new List<Tuple<IValidator, Func<bool>>>();

        public ValidationManager()
        {
            EmptyStringValidator = new RuleValidator(AppResourcesService.Instance.GetValue("ValidationEmptyField"),
                text => !string.IsNullOrWhiteSpace(text));
            PasswordSimpleValidator = new RuleValidator(AppResourcesService.Instance.GetValue("ValidationPassword"),
                text => text != null && text.Length >= 6);
            EmailValidator = new RuleValidator(AppResourcesService.Instance.GetValue("ValidationEmail"),
                text => text != null && Regex.IsMatch(text.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"));
            PhoneValidator = new RuleValidator(AppResourcesService.Instance.GetValue("ValidationPhone"),
                text => text != null && Regex.IsMatch(text.Trim(), @"^\+?[0-9 ()-]{6,}$"));
        }

        public IValidator EmptyStringValidator { get; }

        public IValidator PasswordSimpleValidator { get; }

        public IValidator EmailValidator { get; }

        public IValidator PhoneValidator { get; }

        /// <summary>
        /// Validates every bound control; each one shows or hides its error.
        /// </summary>
        public bool Validate()
        {
            return _controls.Aggregate(true, (isValid, control) => control.Validate(this) && isValid);
        }

        /// <summary>
        /// Checks the added rules in order; the first that fails shows its validator's error.
        /// </summary>
        public bool ValidateOtherValidators()
        {
            var failed = _otherValidators.FirstOrDefault(rule => !rule.Item2());
            if (failed == null)
            {
                return true;
            }
            ServiceContainerManager.Default.Resolve<ViewManager>().ShowAlert(string.Empty, failed.Item1.Error, AppResourcesService.Instance.GetValue("Ok"));
            return false;
        }

        public void AddOtherValidator<TValidator>(TValidator validator, Func<TValidator, bool> rule) where TValidator : IValidator
        {
            _otherValidators.Add(Tuple.Create<IValidator, Func<bool>>(validator, () => rule(validator)));
        }

        /// <summary>
        /// Hides the errors of all bound controls.
        /// </summary>
        public void SetAllToTrue()
        {
            _controls.ForEach(control => control.SetValid());
        }

        /// <summary>
        /// The change handler of a control's ValidationManager property: the control moves from the
        /// old manager to the new one.
        /// </summary>
        public static void OnControlBound(Xamarin.Forms.BindableObject control, object oldValue, object newValue)
        {
            (oldValue as ValidationManager)?.Remove((IValidatableControl)control);
            (newValue as ValidationManager)?.Add((IValidatableControl)control);
        }

        internal void Add(IValidatableControl control)
        {
            if (!_controls.Contains(control))
            {
                _controls.Add(control);
            }
        }

        internal void Remove(IValidatableControl control)
        {
            _controls.Remove(control);
        }

        private class RuleValidator : IValidator
        {
            private readonly Func<string, bool> _rule;

            public RuleValidator(string error, Func<string, bool> rule)
            {
                Error = error;
                _rule = rule;
            }

            public string Error { get; set; }

            public bool Validate(params object[] input)
            {
                return _rule(input.FirstOrDefault() as string);
            }
        }
    }
}
