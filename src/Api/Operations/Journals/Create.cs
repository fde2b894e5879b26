using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Api.Operations.Journals
{
    /// <summary>
    /// One check-in or check-out; the same fields are kept in Database.Journal while offline.
    /// </summary>
    public class Create
    {
        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }

        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("event_at")]
        public string EventAt { get; set; }

        public class Response : Operations.Response
        {
        }
    }
}
