using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Base of every request and response payload; logs print it with its properties.
    /// </summary>
    public class BasePayload
    {
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
}
