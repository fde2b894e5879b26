namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// AbsenceType enum
    /// </summary>
    public enum AbsenceType
    {
        /// <summary>
        /// Other
        /// </summary>
        Other,

        /// <summary>
        /// Sick Time
        /// </summary>
        Sick_Time,

        /// <summary>
        /// Personal Time
        /// </summary>
        Personal_Time,

        /// <summary>
        /// Vacation Days
        /// </summary>
        Vacation_Days,

        /// <summary>
        /// Medical Leave
        /// </summary>
        Medical_Leave,

        /// <summary>
        /// Bereavement Leave
        /// </summary>
        Bereavement_Leave,

        /// <summary>
        /// Jury Duty
        /// </summary>
        Jury_Duty
    }
}
