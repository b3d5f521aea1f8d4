/*
 * Generic counterpart of the non-generic result, carrying a typed Result value alongside the same
 * error-copying helper.
 */
using System;

using BririDex.Shared.Core.Models;
using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.Models.Common
{	
	public class ExecuteResult<T> : BririDex.Shared.Core.Models.BaseExecuteResult<T>
	{
		public ExecuteResult()
		{
		}

        #region Methods ----------------------
        /// <summary>
        /// Copies the error number and description only when oInfo is non-null and returns whether
        /// it did; Success and Result are left for the caller to set.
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
