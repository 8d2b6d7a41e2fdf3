namespace BlazorApp.Pages.Admin.User
{
    /// <summary>
    /// Base of the user list: the same members as ListBase (the signed-in user's state and the navigation).
    /// </summary>
    public class UserListBase : ListBase
    {
    }
}
