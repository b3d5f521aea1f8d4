/*
 * Messenger events for a session, marking its login and its logout.
 */
namespace QuameFen.Shared.Core.Messenger
{
    public enum SessionEvent
    {
        Login,
        Logout
    }
}
