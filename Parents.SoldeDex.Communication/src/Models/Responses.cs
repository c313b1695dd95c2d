using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Parents.SoldeDex.Communication.Models
{
    /// <summary>
    /// The common answer: a success flag, a message and the errors of a rejected request.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ResponseBase
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public List<ErrorItem> Errors { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ErrorItem
    {
        public string Text { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// A non-null Info asks the user to confirm before the request is sent again.
    /// </summary>
    public class SendRequestResponse : ResponseBase
    {
        public string Info { get; set; }
    }

    public class RemovePlacementResponse : ResponseBase { }

    public class ForgotModel : ResponseBase { }

    public class AcceptDisclaimerResponse : ResponseBase { }

    public class UploadPhotoResponse : ResponseBase { }

    /// <summary>
    /// The proxy's answer to a log-in: the bearer token and the organisations of the parent.
    /// </summary>
    public class LoginModel : ResponseBase
    {
        public string Token { get; set; }
        public List<OrganizationModel> Organizations { get; set; }
    }

    public class IsAgreeDisclaimerResponse : ResponseBase
    {
        public bool Data { get; set; }
    }

    public class GetDisclaimerResponse : ResponseBase
    {
        public string Disclaimer { get; set; }
    }

    public class GetSalutationsResponse : ResponseBase
    {
        public List<SalutationModel> Salutations { get; set; }
    }

    public class GetAboutResponse : ResponseBase
    {
        public string About { get; set; }
    }

    public class GetThemeResponse : ResponseBase
    {
        public ThemeText SideMenuText { get; set; }
        public ThemeColor MainColor { get; set; }
        public string Logo { get; set; }
        public string AboutLogo { get; set; }
        public ThemeColor AboutBackgroundColor { get; set; }
        public ThemeColor AboutTextColor { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ThemeText
    {
        public string Text { get; set; }
    }

    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ThemeColor
    {
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }
    }

    public class GetCountResponse : ResponseBase
    {
        public int Count { get; set; }
    }
}
