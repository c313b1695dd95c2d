using Parents.SoldeDex.Communication.RestService.Enums;

namespace Parents.SoldeDex.Communication.RestService
{
    /// <summary>
    /// Media types for string bodies and image uploads, and the form key of an uploaded image.
    /// </summary>
    public class RestServiceConfigure
    {
        public MediaType PostMediaType { get; set; }

        public MediaType PutMediaType { get; set; }

        public MediaType ImageMediaType { get; set; }

        public string ImageFileKey { get; set; }
    }
}
