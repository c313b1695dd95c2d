/*
 * Checks that an AutoCompleteEntry's text and chosen suggestion agree: both set or both empty,
 * unless the entry opts out of validation. On a mismatch it fills Error from the entry's
 * placeholder and returns false. It throws when there is no connection or when the input is not
 * exactly one AutoCompleteEntry.
 */
namespace Parents.SoldeDex.Validation
{
    using System;

    using CustomControls;
    using SelviLia.Framework.Mobile.Utils.Validations;
    using Plugin.Connectivity;
    using Resources;

    public sealed class AutoCompleteEntryValidator : IValidator
    {
        #region Fields

        private const string ErrorFormat = "Clear the {0} field or select an item from the list.";
        #endregion

        #region Properties
        
        public string Error { get; set; }
        #endregion

        #region Methods

        public bool Validate(params object[] input)
        {
            if (!CrossConnectivity.Current.IsConnected)
            {
                throw new Exception(SoldeDexAppResources.HttpStatusCode_NoConnection);
            }

            if (input.Length != 1 || !(input[0] is AutoCompleteEntry autoCompleteEntry))
            {
                throw new ArgumentException("Input should contain just one value autoCompleteEntry.");
            }
            
            // && binds tighter than ||, so this passes a required entry with both text and a
            // selection, or any entry whose NeedValidate is false.
            if (autoCompleteEntry.IsRequared && !string.IsNullOrWhiteSpace(autoCompleteEntry.Text)
                                             && autoCompleteEntry.SelectedSuggestion != null
                                             || !autoCompleteEntry.NeedValidate)
            {
                return true;
            }
            
            if (string.IsNullOrEmpty(autoCompleteEntry.Text) && autoCompleteEntry.SelectedSuggestion == null
                                                             || !string.IsNullOrEmpty(autoCompleteEntry.Text)
                                                             && autoCompleteEntry.SelectedSuggestion != null)
            {
                return true;
            }

            // Example: Text "Ams" with a null SelectedSuggestion reaches here, and Error names the
            // entry's Placeholder.
            this.Error = string.Format(ErrorFormat, autoCompleteEntry.Placeholder);
            return false;
        }
        #endregion
    }
}
