/*
 * Checks that exactly one value, turned into a string, has a length within the configured bounds,
 * both inclusive.
 */
using System;
using SelviLia.Framework.Mobile.Utils.Validations;

namespace Parents.SoldeDex.Validation
{
    /// <summary>
    /// Custom LengthValidator to validate that entered value length is valid
    /// </summary>
    public class LengthValidator : IValidator
    {
        public string Error { get; set; }
        private readonly int _minLength;
        private readonly int _maxLength;

        public LengthValidator(int minLength = 0, int maxLength = 15)
        {
            _minLength = minLength;
            _maxLength = maxLength;
        }

        private bool IsValidString(string value)
        {
            // Null or empty fails even when _minLength is 0; with defaults 0 and 15, "abc" passes
            // and a 16-character string fails.
            return !string.IsNullOrEmpty(value) && value.Length >= _minLength && value.Length <= _maxLength;
        }

        public bool Validate(params object[] input)
        {
            // Any other argument count, or a null value, throws rather than returning false.
            if (input.Length != 1 || input[0] == null)
            {
                throw new ArgumentException("Input should contain just one value string.");
            }

            // Non-string values are measured through ToString, so the number 12345 counts as five
            // characters.
            return IsValidString(input[0].ToString());
        }
    }
}
