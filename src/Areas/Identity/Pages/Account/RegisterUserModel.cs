/*
 * Turns a posted e-mail and password into an Identity account. InputModel's annotations are
 * checked first, then UserManager creates the user. Only on success is Role added, a sign-in made
 * and the browser sent to the site root. Any failure re-renders the page with its errors, and
 * subclasses supply only Role and Title.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace BlazorApp.Areas.Identity.Pages.Account
{
    /// <summary>
    /// Registration of a user who gets the role the page names (Firma or Lehrer) and is signed in at once.
    /// </summary>
    public abstract class RegisterUserModel : PageModel
    {
        private readonly UserManager<IdentityUser> userManager;
        private readonly SignInManager<IdentityUser> signInManager;

        protected RegisterUserModel(UserManager<IdentityUser> userManager, SignInManager<IdentityUser> signInManager)
        {
            this.userManager = userManager;
            this.signInManager = signInManager;
        }

        /// <summary>
        /// Passed to AddToRoleAsync. Identity's EF store throws when no role of this name exists,
        /// so the role has to exist beforehand.
        /// </summary>
        protected abstract string Role { get; }

        public abstract string Title { get; }

        [BindProperty]
        public InputModel Input { get; set; }

        public class InputModel
        {
            [Required]
            [EmailAddress]
            [Display(Name = "E-Mail")]
            public string Email { get; set; }

            [Required]
            [StringLength(100, MinimumLength = 6)]
            [DataType(DataType.Password)]
            [Display(Name = "Passwort")]
            public string Password { get; set; }

            [DataType(DataType.Password)]
            [Display(Name = "Passwort bestätigen")]
            [Compare("Password", ErrorMessage = "Die Passwörter stimmen nicht überein.")]
            public string ConfirmPassword { get; set; }
        }

        public async Task<IActionResult> OnPostAsync()
        {
            if (!ModelState.IsValid)
            {
                return Page();
            }
            // The e-mail doubles as user name, and EmailConfirmed is set so no confirmation step
            // is needed before signing in.
            var user = new IdentityUser { UserName = Input.Email, Email = Input.Email, EmailConfirmed = true };
            var result = await userManager.CreateAsync(user, Input.Password);
            if (result.Succeeded)
            {
                await userManager.AddToRoleAsync(user, Role);
                await signInManager.SignInAsync(user, isPersistent: false);
                return LocalRedirect("~/");
            }
            // Identity errors, such as a taken name or a weak password, get the empty key, so they
            // show in the page summary, not at a field.
            foreach (var error in result.Errors)
            {
                ModelState.AddModelError(string.Empty, error.Description);
            }
            return Page();
        }
    }
}
