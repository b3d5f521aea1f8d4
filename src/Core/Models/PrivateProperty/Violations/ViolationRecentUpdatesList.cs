/*
 * Remembers recently touched violation IDs. Each RecentlyUpdated call appends an ID and, when more
 * than 120 seconds have passed since the previous call, first empties the list; IsRecentlyUpdated
 * is a plain membership test. Expiry is all-or-nothing rather than per entry, so an ID stays
 * listed as long as calls keep arriving within 120 seconds of each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.LocalStorage;

using TinyIoC;

using QuameFen.Shared.CloudStorage.Core.Security;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.General.GetCloudEndpointsService;
using QuameFen.Shared.Core.WebServices.General.SaveDeviceLog;
using QuameFen.Shared.Core.WebServices.General.SaveMessage;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.HandleTowJobStatus;
using QuameFen.Shared.Core.WebServices.PrivateProperty.ViolationService.SaveStatus;
using QuameFen.Shared.Core.WebServices.Common;

#region using

#endregion using

namespace QuameFen.Shared.Core.Models.PrivateProperty.Violations
{
	/// <summary>
	/// This is a simple list of the last 2 minutes of updates to a Violation. This
	/// is used to ensure that an update made while processing an inbound SignalR
	/// notification doesn't result in a continuous SignalR update loop.
	/// </summary>
	public class ViolationRecentUpdatesList : List<long>
    {
		#region constructors/destructors
		public ViolationRecentUpdatesList()
			: base()
        {
            Logger.Trace ("[ViolationRecentUpdatesList:ViolationRecentUpdatesList]");
            // MinValue makes the first RecentlyUpdated call see a gap far above the limit and
            // clear the already empty list.
            LastUpdatedTimestamp = DateTime.MinValue;
		} /* ViolationRecentUpdatesList() */
		#endregion constructors/destructors

		#region protected variables
		protected const int SECONDS_TO_KEEP_LIST = 120;
		#endregion protected variables

		#region protected properties
		protected DateTime LastUpdatedTimestamp { get; set; }
		#endregion protected properties

		#region public functions
		//-------------------------------------------------------------------------
		public void RecentlyUpdated (long lViolationID)
		{
			DateTime oNow = DateTime.Now;
			// The gap is measured from the previous call, not from when each ID was added. With
			// the last call at 10:00:00, a call at 10:01:59 (119 s) keeps the list, a call at
			// 10:02:01 (121 s) clears it first, and exactly 120 s keeps it.
			if ((oNow-this.LastUpdatedTimestamp).TotalSeconds > SECONDS_TO_KEEP_LIST) 
			{
				this.Clear ();
			}
			this.Add (lViolationID);
			LastUpdatedTimestamp = oNow;
			Logger.Trace ("[ViolationRecentUpdatesList:RecentlyUpdated] lViolationID="+lViolationID);
			Logger.Trace ("[ViolationRecentUpdatesList:RecentlyUpdated] this="+string.Concat (this.Select (o => o.ToString())));
		} /* RecentlyUpdated() */

		public bool IsRecentlyUpdated (long lViolationID)
		{
			Logger.Trace ("[ViolationRecentUpdatesList:IsRecentlyUpdated] lViolationID="+lViolationID);
			// Never checks the clock, so an ID added long ago still reports true until the next
			// RecentlyUpdated call clears the list.
			bool bUpdated = this.Contains (lViolationID);
			Logger.Trace ("[ViolationRecentUpdatesList:IsRecentlyUpdated] bUpdated="+bUpdated);
			return bUpdated;
		} /* IsRecentlyUpdated() */
		#endregion public functions
	} /* class ViolationRecentUpdatesList */
} /* QuameFen.Shared.Core.Models.PrivateProperty.Violations */
