namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// ShiftTypePeriod enum
    /// </summary>
    public enum ShiftTypePeriod
    {
        /// <summary>
        /// Morning
        /// </summary>
        Morning = 0,

        /// <summary>
        /// Evening
        /// </summary>
        Evening = 1,

        /// <summary>
        /// Night
        /// </summary>
        Night = 2
    }
}
