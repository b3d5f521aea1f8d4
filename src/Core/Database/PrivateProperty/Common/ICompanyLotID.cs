namespace QuameFen.Shared.Core.Database.PrivateProperty.Common
{
    /// <summary>
    /// A row that belongs to one company lot.
    /// </summary>
    public interface ICompanyLotID
    {
        long CompanyLotID { get; }
    }
}
