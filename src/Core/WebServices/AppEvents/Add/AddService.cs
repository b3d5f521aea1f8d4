using QuameFen.Shared.Core.WebServices.Common;

namespace QuameFen.Shared.Core.WebServices.AppEvents.Add
{
    /// <summary>
    /// Add web service, posted to AppEvents/Add.
    /// </summary>
    public class AddService : BaseService<AddRequest>
    {
        public AddService(AddRequest oRequest) : base(oRequest)
        {
        }
    }
}
