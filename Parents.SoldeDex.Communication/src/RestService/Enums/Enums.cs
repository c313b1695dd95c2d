/*
 * Lists how file data may be presented (bytes, stream or path) and the request media types, each
 * MediaType member carrying its MIME text in a StringValue attribute.
 */
using Parents.SoldeDex.Communication.RestService.Attributes;

namespace Parents.SoldeDex.Communication.RestService.Enums
{
    public enum FilePresentationType
    {
        Bytes = 0,
        Stream,
        Path
    }

    public enum MediaType
    {
        /// <summary>
        /// Numbering starts at 1, so default(MediaType), which is 0, matches no member and has no
        /// MIME text attached.
        /// </summary>
        [StringValue("application/json")]
        ApplicationJson = 1,

        [StringValue("application/xml")]
        ApplicationXml,

        [StringValue("application/atom+xml")]
        ApplicationAtomXml,

        [StringValue("multipart/form-data")]
        MultipartFormData,

        [StringValue("multipart/alternative")]
        MultipartAlternative,

        [StringValue("multipart/mixed")]
        MultipartMixed,

        [StringValue("application/x-www-form-urlencoded")]
        ApplicationXwwwFormUrlencoded,

        [StringValue("application/base64")]
        ApplicationBase64,

        [StringValue("application/octet-stream")]
        ApplicationOctetStream,

        [StringValue("text/plain")]
        TextPlain,

        [StringValue("text/css")]
        TextCss,

        [StringValue("text/html")]
        TextHtml,

        [StringValue("application/javascript")]
        ApplicationJavascript,

        [StringValue("image/jpeg")]
        ImageJpeg
    }
}
