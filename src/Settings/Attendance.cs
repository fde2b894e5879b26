/*
 * Holds two integer attendance settings: a cooldown time and a synchronization retry time.
 */
namespace VALSANEX.CheckIn.Settings
{
    public class Attendance
    {
        public int CooldownTime { get; set; }
        public int RetrySynchronizeTime { get; set; }
    }
}
