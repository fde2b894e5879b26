/*
 * Wraps the Sentry SDK. Initialize configures it from the app's Sentry settings, and the capture
 * methods send exceptions and messages to it.
 */
using VALSANEX.CheckIn.Settings;
using Newtonsoft.Json;
using Sentry;
using Sentry.Protocol;
using Xamarin.Essentials;

namespace VALSANEX.CheckIn.Managers
{
    public static class LoggerManager
    {
        public static void Initialize(Settings.Sentry config)
        {
            SentrySdk.Init(options =>
            {
                options.Dsn = new Dsn(config.Dns);
                options.Release = config.Project +"@" + AppInfo.VersionString;
                options.Environment = config.Environment;
            });
        }

        public static void CaptureException(System.Exception exception)
        {
            SentrySdk.CaptureException(exception);
        }

        public static void CaptureMessage<T>(T data, SentryLevel sentryLevel)
        {
            // Sends the object serialized to JSON as the message text.
            SentrySdk.CaptureMessage(JsonConvert.SerializeObject(data), sentryLevel);
        }

        public static void CaptureMessage(string message, SentryLevel sentryLevel)
        {
            SentrySdk.CaptureMessage(message, sentryLevel);
        }
    }
}
