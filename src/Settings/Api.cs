/*
 * Holds API settings: a request timeout in seconds, plus a URL and a header for each of two API
 * versions.
 */
namespace VALSANEX.CheckIn.Settings
{
    public class Api
    {
        public int RequestTimeOutOnSeconds { get; set; }
        public ApiVersion V1 { get; set; }
        public ApiVersion V2 { get; set; }
    }

    public class ApiVersion
    {
        public string Url { get; set; }
        public string Header { get; set; }
    }
}
