/*
 * Represents one hold on a vehicle job, with separate create and release details (name, badge
 * number, comments, username and timestamp) plus account code, type, status and last modification.
 * It is built either empty with placeholder values or by copying every field from a HoldDataObject
 * returned by the get hold service. ToString lists all properties for logging.
 */
using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Configuration;
using QuameFen.Shared.Core.WebServices.LotManager.GetHold;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Hold
{
  public class HoldResult
  {
    public long    ID { get; set; }
    public long    JobID { get; set; }
    public string  AccountCode { get; set; }
    public string  Type { get; set; }
    public string  Status { get; set; }
    public string  CreateName { get; set; }
    public string  CreateBadgeNumber { get; set; }
    public string  CreateComments { get; set; }
    public string  ReleaseName { get; set; }
    public string  ReleaseBadgeNumber { get; set; }
    public string  ReleaseComments { get; set; }
    public string  LastModifiedBy { get; set; }
    /// <summary>
    /// LastModifiedDate and the create and release timestamps are kept as strings, exactly as the
    /// server returned them. No date parsing happens in this class.
    /// </summary>
    public string  LastModifiedDate { get; set; }
    public string  CreateUsername { get; set; }
    public string  CreateTimestamp { get; set; }
    public string  ReleaseUsername { get; set; }
    public string  ReleaseTimestamp { get; set; }
    public string  CreateTimestampTzAdjusted { get; set; }
    /// <summary>
    /// The TzAdjusted pair sits beside CreateTimestamp and ReleaseTimestamp and is copied
    /// separately, so each form can differ from its partner.
    /// </summary>
    public string  ReleaseTimestampTzAdjusted { get; set; }

	  // *************************************************************************
    public HoldResult()
    {
      // -1 for ID and JobID and empty strings everywhere else mark a hold not yet filled from the
      // server, so no property is null on a default instance.
      this.ID                         = -1;
      this.JobID                      = -1;
      this.AccountCode                = "";
      this.Type                       = "";
      this.Status                     = "";
      this.CreateName                 = "";
      this.CreateBadgeNumber          = "";
      this.CreateComments             = "";
      this.ReleaseName                = "";
      this.ReleaseBadgeNumber         = "";
      this.ReleaseComments            = "";
      this.LastModifiedBy             = "";
      this.LastModifiedDate           = "";
      this.CreateUsername             = "";
      this.CreateTimestamp            = "";
      this.ReleaseUsername            = "";
      this.ReleaseTimestamp           = "";
      this.CreateTimestampTzAdjusted  = "";
      this.ReleaseTimestampTzAdjusted = "";
    }

	  // *************************************************************************
    public HoldResult(HoldDataObject oHoldDataObject)
    {
      // Fields are copied one to one without conversion or defaults. A null argument throws
      // NullReferenceException, and null strings in the data object stay null here rather than
      // becoming empty.
      this.ID                         = oHoldDataObject.ID;
      this.JobID                      = oHoldDataObject.JobID;
      this.AccountCode                = oHoldDataObject.AccountCode;
      this.Type                       = oHoldDataObject.Type;
      this.Status                     = oHoldDataObject.Status;
      this.CreateName                 = oHoldDataObject.CreateName;
      this.CreateBadgeNumber          = oHoldDataObject.CreateBadgeNumber;
      this.CreateComments             = oHoldDataObject.CreateComments;
      this.ReleaseName                = oHoldDataObject.ReleaseName;
      this.ReleaseBadgeNumber         = oHoldDataObject.ReleaseBadgeNumber;
      this.ReleaseComments            = oHoldDataObject.ReleaseComments;
      this.LastModifiedBy             = oHoldDataObject.LastModifiedBy;
      this.LastModifiedDate           = oHoldDataObject.LastModifiedDate;
      this.CreateUsername             = oHoldDataObject.CreateUsername;
      this.CreateTimestamp            = oHoldDataObject.CreateTimestamp;
      this.ReleaseUsername            = oHoldDataObject.ReleaseUsername;
      this.ReleaseTimestamp           = oHoldDataObject.ReleaseTimestamp;
      this.CreateTimestampTzAdjusted  = oHoldDataObject.CreateTimestampTzAdjusted;
      this.ReleaseTimestampTzAdjusted = oHoldDataObject.ReleaseTimestampTzAdjusted;
    }

	  // *************************************************************************
    public override string ToString()
    { 
      return StringUtilities.GetProperties(this);
    }
  }
}
