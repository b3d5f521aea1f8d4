/*
 * Non-generic operation result that can copy a service error number and description into its
 * inherited error fields.
 */
using System;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.Models.Common
{		
	public class ExecuteResult : BririDex.Shared.Core.Models.BaseExecuteResult
	{
		public ExecuteResult()
		{
		}

        #region Methods ----------------------
        /// <summary>
        /// Returns false and leaves the fields unchanged when oInfo is null; otherwise copies
        /// Number and Description and returns true, without setting Success.
        /// </summary>
        public Boolean SetErrorDetails(ErrorInfo oInfo)
        {
            Boolean bReturn = false;
            if (oInfo != null)
            {
                ErrorCode = oInfo.Number;
                ErrorMessage = oInfo.Description;
                bReturn = true;
            }
            return bReturn;
        }
        #endregion Methods -------------------
	}
}
