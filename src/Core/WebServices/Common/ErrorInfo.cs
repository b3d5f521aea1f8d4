using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// The error part of every service answer; Number 0 means success.
    /// </summary>
    public class ErrorInfo
    {
        public int Number { get; set; }

        public string Description { get; set; }

        public bool IsSuccess()
        {
            return Number == 0;
        }

        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
}
