/*
 * Forwards cloud storage trace messages to the shared core diagnostics logger.
 */
namespace QuameFen.Shared.Core.Models.Common
{		
	public class CloudStorageLogger : QuameFen.Shared.CloudStorage.Common.Diagnostics.ILogger
	{
		public void Trace(string sMessage)
		{
			BririDex.Shared.Core.Diagnostics.Logger.Trace(sMessage);
		}
	}
}
