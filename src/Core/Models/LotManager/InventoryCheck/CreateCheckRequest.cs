/*
 * Holds the description and lot IDs for a new inventory check. Validate throws on the first
 * missing piece, and ToString lists the properties for logging.
 */
using System;
using System.Collections.Generic;

using BririDex.Shared.Core.Utilities;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.Models.LotManager.InventoryCheck
{
  public class CreateCheckRequest
  {
    public string           Description { get; set; }
    public List<long>       Lots { get; set; }

	  // *************************************************************************
    public CreateCheckRequest()
    {
      Logger.Trace("[CreateCheckRequest:CreateCheckRequest]");
      this.Description      = "";
      this.Lots             = new List<long>();
    }

	  // *************************************************************************
    public string Validate()
    { string sError = null;

      // Description is tested before Lots, so a default instance, with both empty, reports "No
      // Description". The method only ever returns null, because any failure is raised as an
      // ArgumentException.
      if ((this.Description == null) || (this.Description.Length == 0))
      {
        sError = "No Description";
      }
      else if ((this.Lots == null) || (this.Lots.Count == 0))
      {
        sError = "One or more lots must be selected";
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
