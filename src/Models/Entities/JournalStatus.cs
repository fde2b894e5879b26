namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Journal Status enum
    /// </summary>
    public enum JournalStatus
    {
        /// <summary>
        /// pending
        /// </summary>
        Pending = 0,

        /// <summary>
        /// accepted
        /// </summary>
        Accepted = 1,

        /// <summary>
        /// rejected
        /// </summary>
        Rejected = 2
    }
}
