using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Parents.SoldeDex.Communication.Common
{
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class Mentor
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// One entry of a server-given choice list.
    /// </summary>
    [JsonObject(NamingStrategyType = typeof(SnakeCaseNamingStrategy))]
    public class ValueItem
    {
        public string Value { get; set; }
    }
}
