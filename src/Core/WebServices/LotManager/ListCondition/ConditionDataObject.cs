namespace QuameFen.Shared.Core.WebServices.LotManager.ListCondition
{
    /// <summary>
    /// One condition (damage) item of a storage job; deleted items come flagged IsDeleted.
    /// </summary>
    public class ConditionDataObject
    {
        public long ID { get; set; }

        public long JobID { get; set; }

        public string Section { get; set; }

        public string DamageLevel { get; set; }

        public string Notes { get; set; }

        public string LastModifiedBy { get; set; }

        public string CreatedTime { get; set; }

        public string CreatedTimeFormatted { get; set; }

        public string CreatedTimeFormattedTzAdjusted { get; set; }

        public bool IsDeleted { get; set; }
    }
}
