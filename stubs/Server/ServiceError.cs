// Part of the back-office stand-in (see Program.cs): an error answer a route gives.
namespace Ranger.Server
{
    /// <summary>
    /// Thrown by a route to answer with an ErrorInfo that is not a success.
    /// </summary>
    public class ServiceError : Exception
    {
        public ServiceError(int iNumber, string sDescription) : base(sDescription)
        {
            Number = iNumber;
        }

        public int Number { get; }
    }
}
