namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Journal Kind enum
    /// </summary>
    public enum JournalKind
    {

        /// <summary>
        /// Check-In
        /// </summary>
        CheckIn = 0,

        /// <summary>
        /// Check-Out
        /// </summary>
        CheckOut = 1
    }
}
