namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Filter topic enum
    /// </summary>
    public enum FilterTopic
    {
        /// <summary>
        /// Absence
        /// </summary>
        Absence,

        /// <summary>
        /// Late
        /// </summary>
        Late,

        /// <summary>
        /// Departure
        /// </summary>
        Departure,

        /// <summary>
        /// Extra
        /// </summary>
        Extra
    }
}
