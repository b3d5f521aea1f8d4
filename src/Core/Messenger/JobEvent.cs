/*
 * Messenger event for jobs; the only one is a job being selected.
 */
namespace QuameFen.Shared.Core.Messenger
{
    public enum JobEvent
    {
        Selected
    }
}
