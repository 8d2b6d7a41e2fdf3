/*
 * Holds a single settable string, SessionUser, and nothing else.
 */
namespace BlazorApp.Helper
{
    public class SessionState
    {
        public string SessionUser { get; set; }
    }
}
