// The first commit imports this namespace (SearchModel, AddNoteModel, NoteModel, LocationModel) but names no type from it;
// this declaration is all those usings need.
namespace QuameFen.Shared.Core.WebServices.Shared.RangerErrorInfo
{
}
