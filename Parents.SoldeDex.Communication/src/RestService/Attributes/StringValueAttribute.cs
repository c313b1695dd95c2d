using System;

namespace Parents.SoldeDex.Communication.RestService.Attributes
{
    /// <summary>
    /// Text carried by an enum field, such as the MIME type of a MediaType member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
