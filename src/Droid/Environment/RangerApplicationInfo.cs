/*
 * Sets the app short name and the company names from the app's Android string resources on top of
 * the base Android application info, and gives HostSystem a fixed value.
 */
using Android.Content;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.Environment;
using Shared.Droid;

using System;

namespace QuameFen.Shared.Droid.Environment
{
    public class RangerApplicationInfo : AndroidApplicationInfo
    {
        /// <summary>
        /// Constructs the Android Application Info Wrapper
        /// </summary>
        public RangerApplicationInfo(Context oContext) : base(oContext)
        {
            AppShortName = oContext.GetString(Resource.String.ranger_general_app_shortname);
            CompanyName = oContext.GetString(Resource.String.ranger_general_company_name);
            CompanyShortName = oContext.GetString(Resource.String.ranger_general_company_shortname);

            HostSystem = "TEST";
        }
    }
}
