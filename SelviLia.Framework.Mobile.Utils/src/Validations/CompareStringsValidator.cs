namespace SelviLia.Framework.Mobile.Utils.Validations
{
    /// <summary>
    /// Valid when the two given strings are equal.
    /// </summary>
    public class CompareStringsValidator : IValidator
    {
        public string Error { get; set; }

        public bool Validate(params object[] input)
        {
            return string.Equals(input[0] as string, input[1] as string);
        }
    }
}
