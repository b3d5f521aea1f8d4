using System.Collections.Generic;

namespace QuameFen.Shared.Core.Models.Types
{
    /// <summary>
    /// The company's storage lots, as kept in the configuration under LotList.
    /// </summary>
    public class Lots : List<Lot>
    {
    }
}
