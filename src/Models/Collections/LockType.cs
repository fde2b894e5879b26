namespace VALSANEX.CheckIn.Models.Collections
{
    /// <summary>
    /// LockType Enum
    /// </summary>
    public enum LockType
    {
        /// <summary>
        /// Lock spin wait
        /// </summary>
        SpinWait = 0,

        /// <summary>
        /// Lock type
        /// </summary>
        Lock = 1
    }
}
