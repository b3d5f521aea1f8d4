using System.Collections.Generic;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.LotManager.ListCondition
{
    /// <summary>
    /// ListCondition answer: the error information and Items.
    /// </summary>
    public class ListConditionResponsePayload : BaseResponsePayload
    {
        public List<ConditionDataObject> Items { get; set; }
    }
}
