/*
 * Holds a single format string for time zone settings.
 */
namespace VALSANEX.CheckIn.Settings
{
    public class Timezone
    {
        public string Format { get; set; }
    }
}
