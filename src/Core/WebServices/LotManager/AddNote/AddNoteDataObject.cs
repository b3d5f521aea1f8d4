namespace QuameFen.Shared.Core.WebServices.LotManager.AddNote
{
    /// <summary>
    /// A note as added by AddNote; the app reads none of its fields.
    /// </summary>
    public class AddNoteDataObject
    {
    }
}
