/*
 * Maps a JSON reply whose "data" object holds a "groups" array onto Response.Groups, an observable
 * collection, alongside whatever ResponseBase carries.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace Parents.SoldeDex.Communication.Models.Extensions
{
    public class GetNewPlacementGroupsResponse : ResponseBase
    {
        public GetNewPlacementGroupsResponse() { }

        [JsonProperty("data")]
        public Data Response { get; set; }

        public class Data
        {
            [JsonProperty("groups")]
            public ObservableCollection<NewPlacementGroupModel> Groups { get; set; }
        }
    }
}
