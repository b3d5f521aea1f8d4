/*
 * Holds one vehicle condition record for a job as a plain property bag, with no behaviour beyond
 * its defaults and a property dump for ToString.
 */
using QuameFen.Shared.Core.Models.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace QuameFen.Shared.Core.Models.LotManager
{
  /// <summary>
  /// Vehicle Condition
  /// </summary>

  public class VehicleConditionModel
  {
    public string ID { get; set; }
    public long JobID { get; set; }
    public string Section { get; set; }
    public string DamageLevel { get; set; }
    public string Notes { get; set; }
    public string LastModifiedBy { get; set; }
    /// <summary>
    /// The creation time is kept only as text, in a raw form and two formatted forms, so no date
    /// parsing happens here.
    /// </summary>
    public string CreatedTime { get; set; }
    public string CreatedTimeFormatted { get; set; }
    public string CreatedTimeFormattedTzAdjusted { get; set; }
    public bool IsDeleted { get; set; }
    public bool DetailedAssessmentCompleteFlag { get; set; }
    public string DrivableType { get; set; }
    public long OverDamageLevel { get; set; }
    public string Comments { get; set; }

    /// <summary>
    /// Default Constructor
    /// </summary>
    public VehicleConditionModel()
    {
      ID = "";
      // JobID and OverDamageLevel use -1 to mean unset, because as long values they cannot be
      // null. Every string starts empty rather than null.
      JobID = -1;
      Section = "";
      DamageLevel = "";
      Notes = "";
      LastModifiedBy = "";
      CreatedTime = "";
      CreatedTimeFormatted = "";
      CreatedTimeFormattedTzAdjusted = "";
      IsDeleted = false;
      DetailedAssessmentCompleteFlag = false;
      DrivableType = "";
      OverDamageLevel = -1;
      Comments = "";
    }

    /// <summary>
    /// Override of ToString()
    /// </summary>
    public override string ToString()
    {
      return StringUtilities.GetProperties(this);
    }
  }
}
