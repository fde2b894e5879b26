namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// AbsenceStatus enum
    /// </summary>
    public enum AbsenceStatus
    {
        /// <summary>
        /// Pending
        /// </summary>
        Pending = 0,

        /// <summary>
        /// Approved
        /// </summary>
        Approved = 1,

        /// <summary>
        /// Rejected
        /// </summary>
        Rejected = 2
    }
}
