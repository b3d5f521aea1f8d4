/*
 * Holds the descriptive fields of a vehicle job for a save, all of them text except JobID.
 * Validate checks only that the job ID is set, and ToString lists the properties for logging.
 */
using System;

using BririDex.Shared.Core.Utilities;

using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.Description
{
  public class UpdateDescriptionRequest
  {
    public long   JobID { get; set; }
    public string LotID { get; set; }
    public string Barcode { get; set; }
    public string Year { get; set; }
    public string Color { get; set; }
    public string Make { get; set; }
    public string Model { get; set; }
    public string VIN { get; set; }
    public string LicensePlate { get; set; }
    public string LicensePlateState { get; set; }

	  // *************************************************************************
    public UpdateDescriptionRequest()
    {
      Logger.Trace("[UpdateDescriptionRequest:UpdateDescriptionRequest]");
      // -1 marks a job not yet chosen. Every text field starts empty, so none is null by default.
      this.JobID                  = -1;
      this.LotID                  = "";
      this.Barcode                = "";
      this.Year                   = "";
      this.Color                  = "";
      this.Make                   = "";
      this.Model                  = "";
      this.VIN                    = "";
      this.LicensePlate           = "";
      this.LicensePlateState      = "";
    }

	  // *************************************************************************
    public string Validate()
    { string sError = null;

      // Only JobID is checked, so an empty lot, VIN or any other field passes. A default instance
      // throws ArgumentException with "Invalid JobID", and on success the method returns null.
      if (this.JobID < 0)
      {
        sError = "Invalid JobID";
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
