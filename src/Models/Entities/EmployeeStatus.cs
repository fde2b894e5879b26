namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Employee entity status
    /// </summary>
    public enum EmployeeStatus
    {
        /// <summary>
        /// active
        /// </summary>
        active
    }
}
