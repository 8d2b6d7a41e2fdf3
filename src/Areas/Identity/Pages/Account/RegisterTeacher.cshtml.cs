/*
 * Registers teacher accounts through the shared flow of RegisterUserModel. It only supplies the
 * role "Lehrer", given to each new user, and the page heading.
 */
using Microsoft.AspNetCore.Identity;

namespace BlazorApp.Areas.Identity.Pages.Account
{
    public class RegisterTeacherModel : RegisterUserModel
    {
        public RegisterTeacherModel(UserManager<IdentityUser> userManager, SignInManager<IdentityUser> signInManager)
            : base(userManager, signInManager)
        {
        }

        protected override string Role => "Lehrer";

        public override string Title => "Registrierung Lehrer";
    }
}
