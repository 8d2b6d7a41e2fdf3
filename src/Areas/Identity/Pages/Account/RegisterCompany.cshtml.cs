/*
 * Registers company accounts through the shared flow of RegisterUserModel. It only supplies the
 * role "Firma", given to each new user, and the page heading.
 */
using Microsoft.AspNetCore.Identity;

namespace BlazorApp.Areas.Identity.Pages.Account
{
    public class RegisterCompanyModel : RegisterUserModel
    {
        public RegisterCompanyModel(UserManager<IdentityUser> userManager, SignInManager<IdentityUser> signInManager)
            : base(userManager, signInManager)
        {
        }

        protected override string Role => "Firma";

        public override string Title => "Registrierung Firma";
    }
}
