using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListCondition
{
    /// <summary>
    /// ListCondition request: the storage job whose condition items are listed.
    /// </summary>
    public class ListConditionRequestPayload : BasePayload
    {
        public long SessionID { get; set; }

        public long JobID { get; set; }
    }
}
