using System;
using Parents.SoldeDex.Communication.RestService.Enums;

namespace Parents.SoldeDex.Communication.RestService.Attributes
{
    /// <summary>
    /// Says how a file property of a request is handed over.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FilePresentationAttribute : Attribute
    {
        public FilePresentationAttribute(FilePresentationType type)
        {
            Type = type;
        }

        public FilePresentationType Type { get; }
    }
}
