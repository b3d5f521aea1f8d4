// This namespace is imported (by SearchModel, AddNoteModel, NoteModel, LocationModel) but no type of it is named;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.WebServices.Shared.RangerErrorInfo
{
}
