namespace BririDex.Shared.Core.Models
{
    /// <summary>
    /// A BaseExecuteResult that also carries the call's result.
    /// </summary>
    public class BaseExecuteResult<T> : BaseExecuteResult
    {
        public T Result { get; set; }
    }
}
