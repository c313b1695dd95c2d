namespace SelviLia.Framework.Mobile.Utils.Validations
{
    public interface IValidator
    {
        /// <summary>
        /// Message shown when Validate returns false.
        /// </summary>
        string Error { get; set; }

        bool Validate(params object[] input);
    }
}
