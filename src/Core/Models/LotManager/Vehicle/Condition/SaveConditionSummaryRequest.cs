/*
 * Carries the fields of a condition summary save. Defaults are -1 markers and an empty drivable
 * type, and Validate raises ArgumentException on a bad job ID or damage level.
 */
using System;

using BririDex.Shared.Core.Utilities;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Condition
{
  public class SaveConditionSummaryRequest
  {
    public long   JobID { get; set; }
    public bool   DetailedAssessmentComplete { get; set; }
    public string DrivableType { get; set; }
    public long   OverallDamageLevel { get; set; }

	  // *************************************************************************
    public SaveConditionSummaryRequest()
    {
      Logger.Trace("[SaveConditionSummaryRequest:SaveConditionSummaryRequest]");
      this.JobID                      = -1;
      this.DetailedAssessmentComplete = false;
      this.DrivableType               = "";
      this.OverallDamageLevel         = -1;
    }

	  // *************************************************************************
    public string Validate()
    { string sError = null;

      // JobID is checked first, so a default instance fails as "Invalid JobID" even though its
      // level is also -1. With JobID 5, level 100 passes and level 101 fails as "Invalid Damage
      // Level". The method only returns null.
      if (this.JobID < 0)
      {
        sError = "Invalid JobID";
      }
      else if ((this.OverallDamageLevel < 0) || (this.OverallDamageLevel > 100))
      {
        sError = "Invalid Damage Level";
      }

      if (sError != null)
      {
        throw new ArgumentException(sError);
      }

      return sError;
    }
	  
	  // *************************************************************************
    public override string ToString()
    { 
      return StringUtilities.GetProperties(this);
    }
  }
}
