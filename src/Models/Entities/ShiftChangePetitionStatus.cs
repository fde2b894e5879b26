namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// ShiftChangePetitionStatus enum
    /// </summary>
    public enum ShiftChangePetitionStatus
    {
        /// <summary>
        /// pending
        /// </summary>
        Pending = 0,

        /// <summary>
        /// approved
        /// </summary>
        Approved = 1,

        /// <summary>
        /// rejected
        /// </summary>
        Rejected = 2
    }
}
