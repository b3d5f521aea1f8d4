/*
 * Represents one entry of a vehicle job's transaction history. It is built either empty with
 * placeholder values or by copying every field from a HistoryDataObject returned by the
 * transaction history service. It combines user and driver details with vehicle readings and
 * status, and keeps the timestamp both as a DateTime and as formatted strings. ToString lists all
 * properties for logging.
 */
using System;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Configuration;
using QuameFen.Shared.Core.WebServices.LotManager.GetTransactionHistory;

namespace QuameFen.Shared.Core.Models.LotManager.Vehicle.History
{
  public class HistoryResult
  {
    public long     MessageID { get; set; }
    public string   KeyVal { get; set; }
    public string   Username { get; set; }
    public string   Fullname { get; set; }
    /// <summary>
    /// Timestamp is the only DateTime field. StatusTime and the formatted timestamps are strings,
    /// kept exactly as the server returns them.
    /// </summary>
    public DateTime Timestamp { get; set; }
    public long     TransactionSessionID { get; set; }
    public string   TruckNumber { get; set; }
    public string   DriverName { get; set; }
    public string   DriverNumber { get; set; }
    public string   VIN { get; set; }
    public long     DriverID { get; set; }
    /// <summary>
    /// CurrentMileage and Odometer are separate numbers that are copied independently, and -1 is
    /// the default for each before copying.
    /// </summary>
    public long     CurrentMileage { get; set; }
    public long     Odometer { get; set; }
    public string   Status { get; set; }
    public string   TransactionDescription { get; set; }
    public string   StatusTime { get; set; }
    public string   StatusTimeFormatted { get; set; }
    public string   TimestampFormatted { get; set; }
    public string   TimestampFormattedTzAdjusted { get; set; }

	  // *************************************************************************
    public HistoryResult()
    {
      this.MessageID                    = -1;
      this.KeyVal                       = "";
      this.Username                     = "";
      this.Fullname                     = "";
      // DateTime.MinValue is the unset timestamp, matching the -1 and empty-string defaults of the
      // other fields. Comparing against it tells a fresh instance from one filled from the server.
      this.Timestamp                    = DateTime.MinValue;
      this.TransactionSessionID         = -1;
      this.TruckNumber                  = "";
      this.DriverName                   = "";
      this.DriverNumber                 = "";
      this.VIN                          = "";
      this.DriverID                     = -1;
      this.CurrentMileage               = -1;
      this.Odometer                     = -1;
      this.Status                       = "";
      this.TransactionDescription       = "";
      this.StatusTime                   = "";
      this.StatusTimeFormatted          = "";
      this.TimestampFormatted           = "";
      this.TimestampFormattedTzAdjusted = "";
    }

	  // *************************************************************************
    public HistoryResult(HistoryDataObject oHistoryDataObject)
    {
      // Every field is copied one to one with no conversion or null handling. A null argument
      // throws NullReferenceException, and null strings from the data object stay null rather than
      // being replaced by the empty defaults.
      this.MessageID                    = oHistoryDataObject.MessageID;
      this.KeyVal                       = oHistoryDataObject.KeyVal;
      this.Username                     = oHistoryDataObject.Username;
      this.Fullname                     = oHistoryDataObject.Fullname;
      this.Timestamp                    = oHistoryDataObject.Timestamp;
      this.TransactionSessionID         = oHistoryDataObject.TransactionSessionID;
      this.TruckNumber                  = oHistoryDataObject.TruckNumber;
      this.DriverName                   = oHistoryDataObject.DriverName;
      this.DriverNumber                 = oHistoryDataObject.DriverNumber;
      this.VIN                          = oHistoryDataObject.VIN;
      this.DriverID                     = oHistoryDataObject.DriverID;
      this.CurrentMileage               = oHistoryDataObject.CurrentMileage;
      this.Odometer                     = oHistoryDataObject.Odometer;
      this.Status                       = oHistoryDataObject.Status;
      this.TransactionDescription       = oHistoryDataObject.TransactionDescription;
      this.StatusTime                   = oHistoryDataObject.StatusTime;
      this.StatusTimeFormatted          = oHistoryDataObject.StatusTimeFormatted;
      this.TimestampFormatted           = oHistoryDataObject.TimestampFormatted;
      this.TimestampFormattedTzAdjusted = oHistoryDataObject.TimestampFormattedTzAdjusted;
    }

	  // *************************************************************************
    public override string ToString()
    { 
      return StringUtilities.GetProperties(this);
    }
  }
}
