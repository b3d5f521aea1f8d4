using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Core.Database
{
    /// <summary>
    /// Base of every table row. It has no properties of its own, so it adds no column.
    /// </summary>
    public abstract class BaseTable
    {
        public override string ToString()
        {
            return StringUtilities.GetProperties(this);
        }
    }
}
