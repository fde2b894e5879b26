/*
 * Holds three string settings for Sentry error reporting: Dns, Environment and Project.
 */
namespace VALSANEX.CheckIn.Settings
{
    public class Sentry
    {
        public string Dns { get; set; }
        public string Environment { get; set; }
        public string Project { get; set; }
    }
}
