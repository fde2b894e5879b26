namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// UserAccessLevel enum
    /// </summary>
    public enum UserAccessLevel
    {
        /// <summary>
        /// Normal
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Admin
        /// </summary>
        Admin = 1
    }
}
