using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.Models
{
    /// <summary>
    /// The outcome of a model call: success, the error the host gave, whether the host answered at
    /// all, and the call's metadata.
    /// </summary>
    public class BaseExecuteResult
    {
        public bool Success { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// True when the host answered the call.
        /// </summary>
        public bool Executed { get; set; }

        public TransactionMetaData TransactionMetaData { get; set; }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
}
