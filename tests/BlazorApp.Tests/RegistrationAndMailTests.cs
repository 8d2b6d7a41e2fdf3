/*
 * Posts the Identity registration and forgot-password forms to an in-process TestApp and then
 * checks the results through UserManager or the mails TestApp collects. Register fills the email
 * and matching password fields, and its client does not follow redirects, so the response headers
 * can be inspected. All tests share one TestApp and so one user store, which is why each test uses
 * its own e-mail address.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BlazorApp.Tests
{
    /// <summary>
    /// The class fixture makes xUnit build one TestApp and pass it to every test in this class.
    /// </summary>
    public class RegistrationAndMailTests : IClassFixture<TestApp>
    {
        private readonly TestApp app;

        public RegistrationAndMailTests(TestApp app)
        {
            this.app = app;
        }

        private async Task<HttpResponseMessage> Register(string page, string email)
        {
            // With redirects off, the response is the redirect itself, so its Location header and
            // cookies are visible.
            var client = app.CreateClient(new Microsoft.AspNetCore.Mvc.Testing.WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            return await TestApp.PostForm(client, $"/Identity/Account/{page}", new()
            {
                ["Input.Email"] = email,
                ["Input.Password"] = "Geheim1!x",
                ["Input.ConfirmPassword"] = "Geheim1!x"
            });
        }

        [Theory]
        [InlineData("RegisterCompany", "Firma")]
        [InlineData("RegisterTeacher", "Lehrer")]
        public async Task Registering_creates_a_signed_in_user_in_the_pages_role(string page, string role)
        {
            // The page name goes into the address, so the two theory cases register different
            // users.
            var email = $"{page}@test.example";
            var response = await Register(page, email);

            Assert.Equal("/", response.Headers.Location.OriginalString);
            // The Identity application cookie in the response shows that registering also signs
            // the user in.
            Assert.Contains(response.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".AspNetCore.Identity.Application"));
            using var scope = app.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<IdentityUser>>();
            // Exactly one role, the one belonging to the page used.
            Assert.Equal(new[] { role }, await users.GetRolesAsync(await users.FindByEmailAsync(email)));
        }

        [Fact]
        public async Task Registration_with_differing_passwords_creates_no_user()
        {
            await TestApp.PostForm(app.CreateClient(), "/Identity/Account/RegisterCompany", new()
            {
                ["Input.Email"] = "differ@test.example",
                ["Input.Password"] = "Geheim1!x",
                ["Input.ConfirmPassword"] = "Geheim2!x"
            });

            using var scope = app.Services.CreateScope();
            // The mismatched confirmation stops the registration before any user is stored.
            Assert.Null(await scope.ServiceProvider.GetRequiredService<UserManager<IdentityUser>>().FindByEmailAsync("differ@test.example"));
        }

        [Fact]
        public async Task Forgot_password_sends_its_mail_through_EmailSender()
        {
            // Registers first so the reset request concerns an existing user.
            await Register("RegisterTeacher", "forgot@test.example");

            await TestApp.PostForm(app.CreateClient(), "/Identity/Account/ForgotPassword", new() { ["Input.Email"] = "forgot@test.example" });

            // The mail arrives asynchronously, so this polls up to 50 times at 100 ms, about five
            // seconds at most.
            for (var i = 0; i < 50 && app.Mails.Count == 0; i++) await Task.Delay(100);
            // Locks Mails while reading because the sender may add to it from another thread.
            lock (app.Mails) Assert.Contains(app.Mails, m => m.Contains("To: forgot@test.example") && m.Contains("Reset your password"));
        }
    }
}
