namespace VALSANEX.CheckIn.Models.Collections
{
    /// <summary>
    /// Lock Enum
    /// </summary>
    public enum Lock
    {
        /// <summary>
        /// Unlocked
        /// </summary>
        Unlocked = 0,

        /// <summary>
        /// Locked
        /// </summary>
        Locked = 1
    }
}
