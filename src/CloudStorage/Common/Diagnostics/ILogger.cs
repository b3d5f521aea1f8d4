namespace QuameFen.Shared.CloudStorage.Common.Diagnostics
{
    /// <summary>
    /// Trace output of the cloud storage code.
    /// </summary>
    public interface ILogger
    {
        void Trace(string sMessage);
    }
}
