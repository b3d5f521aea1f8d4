/*
 * Messenger event for violations; the only one is a violation being selected.
 */
namespace QuameFen.Shared.Core.Messenger
{
    public enum ViolationEvent
    {
        Selected
    }
}
