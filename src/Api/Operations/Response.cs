using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Api.Operations
{
    /// <summary>
    /// Error body the server answers with (401 and 422).
    /// </summary>
    public class Response
    {
        [JsonProperty("error_message")]
        public string ErrorMessage { get; set; }
    }
}
