namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Journal Record Range enum
    /// </summary>
    public enum JournalRecordRange
    {
        /// <summary>
        /// week
        /// </summary>
        Week = 0,

        /// <summary>
        /// month
        /// </summary>
        Month = 1
    }
}
