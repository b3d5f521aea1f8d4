/*
 * Holds one vehicle condition item. It is built either empty with placeholder values or by copying
 * every field from a ConditionDataObject returned by the list condition service, and ToString
 * lists its properties for logging.
 */
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.WebServices.LotManager.ListCondition;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Condition
{
  public class ConditionResult
  {
    public long    ID { get; set; }
    public long    JobID { get; set; }
    public string  Section { get; set; }
    public string  DamageLevel { get; set; }
    public string  Notes { get; set; }
    public string  LastModifiedBy { get; set; }
    public string  CreatedTime { get; set; }
    public string  CreatedTimeFormatted { get; set; }
    /// <summary>
    /// CreatedTime is kept in three string forms (raw, formatted and time zone adjusted), each
    /// copied exactly as the server gives it.
    /// </summary>
    public string  CreatedTimeFormattedTzAdjusted { get; set; }
    public bool    IsDeleted { get; set; }

	  // *************************************************************************
    public ConditionResult()
    {
      // -1 for the numeric IDs and empty strings for the rest mark an item not yet filled from the
      // server, so no property is null on a default instance.
      this.ID                    = -1;
      this.JobID                 = -1;
      this.Section               = "";
      this.DamageLevel           = "";
      this.Notes                 = "";
      this.LastModifiedBy        = "";
      this.CreatedTime           = "";
      this.CreatedTimeFormatted  = "";
      this.CreatedTimeFormattedTzAdjusted = "";
      this.IsDeleted             = false;
    }

	  // *************************************************************************
    public ConditionResult(ConditionDataObject oConditionDataObject)
    {
      // Fields are copied one to one with no conversion. A null argument throws
      // NullReferenceException, and null strings in the data object stay null here.
      this.ID                    = oConditionDataObject.ID;
      this.JobID                 = oConditionDataObject.JobID;
      this.Section               = oConditionDataObject.Section;
      this.DamageLevel           = oConditionDataObject.DamageLevel;
      this.Notes                 = oConditionDataObject.Notes;
      this.LastModifiedBy        = oConditionDataObject.LastModifiedBy;
      this.CreatedTime           = oConditionDataObject.CreatedTime;
      this.CreatedTimeFormatted  = oConditionDataObject.CreatedTimeFormatted;
      this.CreatedTimeFormattedTzAdjusted = oConditionDataObject.CreatedTimeFormattedTzAdjusted;
      this.IsDeleted             = oConditionDataObject.IsDeleted;
    }

	  // *************************************************************************
    public override string ToString()
    { 
      return StringUtilities.GetProperties(this);
    }
  }
}
