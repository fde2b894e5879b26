using System;

namespace VALSANEX.CheckIn.Errors
{
    /// <summary>
    /// An error whose message is already meant for the user, so it is shown as it is.
    /// </summary>
    public class HandledException : Exception
    {
        public HandledException(string message) : base(message)
        {
        }
    }
}
