/*
 * Renders the administrators' user and role pages in bUnit over the shared SQLite test database.
 * ASP.NET Core Identity is registered on the same BlazorAppContext, so tests can create and check
 * users outside the pages. Each test makes its own users with random e-mail names and acts on the
 * grids and their dialogs. The result is then checked through the program's controllers and
 * through Identity's UserManager, including whether the user can still sign in. Further tests
 * cover the filter row, hidden password data, rendering without claims and the older user table.
 */
using AngleSharp.Dom;
using BlazorApp.Controller;
using BlazorApp.Data;
using BlazorApp.Pages.Admin.AspNetUsers;
using BlazorApp.Pages.Admin.User;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BlazorApp.Tests
{
    // The administrator's user and role screens, with Identity on the test database.
    [Collection(TestDatabase.Collection)]
    public class UserPagesTests
    {
        /// <summary>
        /// Meets Identity's default password rules: length, a digit, an upper- and a lower-case
        /// letter, and a symbol.
        /// </summary>
        private const string Password = "Geheim1!x";

        private static PageTestContext AdminContext(string role = "Administrators")
        {
            // A null role gives a context without role claims.
            var ctx = new PageTestContext(role);
            // The pages' controllers and Identity's stores use this same database.
            ctx.Services.AddDbContext<BlazorAppContext>(o => o.UseSqlite(TestDatabase.ConnectionString));
            // AddIdentityCore adds UserManager without sign-in or cookie services; AddRoles is
            // what makes AddToRoleAsync and GetRolesAsync work.
            ctx.Services.AddIdentityCore<IdentityUser>().AddRoles<IdentityRole>().AddEntityFrameworkStores<BlazorAppContext>();
            return ctx;
        }

        // Identity's own calls, each in a fresh scope so that nothing is read from an earlier context.
        private static async Task<T> Identity<T>(PageTestContext ctx, Func<UserManager<IdentityUser>, Task<T>> call)
        {
            using var scope = ctx.Services.CreateScope();
            return await call(scope.ServiceProvider.GetRequiredService<UserManager<IdentityUser>>());
        }

        private static Task<IdentityUser> NewUser(PageTestContext ctx, string role) => Identity(ctx, async users =>
        {
            // Ten characters of a GUID keep the addresses apart on the shared database.
            var email = Guid.NewGuid().ToString("N")[..10] + "@users.example";
            var user = new IdentityUser { UserName = email, Email = email };
            Assert.True((await users.CreateAsync(user, Password)).Succeeded);
            // A null role leaves the user without any role.
            if (role != null)
                await users.AddToRoleAsync(user, role);
            return user;
        });

        // As the login page does: find by user name, then check the password.
        private static Task<bool> SignsIn(PageTestContext ctx, string email, string password) =>
            Identity(ctx, async users => await users.FindByNameAsync(email) is { } user && await users.CheckPasswordAsync(user, password));

        private static IElement Row<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
            cut.FindAll("tr.rz-data-row").First(r => r.TextContent.Contains(text));

        private static void Click<T>(IRenderedComponent<T> cut, string selector, string text) where T : IComponent =>
            cut.FindAll(selector).First(b => b.TextContent.Trim() == text).Click();

        [Fact]
        public async Task The_user_list_shows_the_users_and_stores_an_edit()
        {
            using var ctx = AdminContext();
            var user = await NewUser(ctx, null);
            var cut = ctx.Render<AspNetUsers>();

            // Clicking the row's first cell selects it for the toolbar.
            Row(cut, user.Email).QuerySelector("td").Click();
            Click(cut, "button.e-toolbar-item", "Edit");
            cut.Find("#PhoneNumber").Change("044 123 45 67");
            Click(cut, ".e-edit-dialog button", "Save");

            Assert.Equal("044 123 45 67", AspNetUsersController.GetByEMail(user.Email).Single().PhoneNumber);
            // Editing the phone number must leave the stored password usable.
            Assert.True(await SignsIn(ctx, user.Email, Password));
        }

        [Fact]
        public async Task A_password_change_needs_the_same_password_twice_and_lets_the_user_sign_in_with_it()
        {
            using var ctx = AdminContext();
            var user = await NewUser(ctx, "Firma");
            var cut = ctx.Render<AspNetUserRolle>();

            Row(cut, user.Email).QuerySelector("td").Click();
            Click(cut, "button.e-toolbar-item", "Passwort ändern");
            Assert.Contains(user.Email, cut.Find(".e-dlg-header").TextContent);
            // OK with both fields empty is refused, and the old password still works afterwards.
            Click(cut, ".e-dialog .e-footer-content button", "OK");
            Assert.Contains("Passwort fehlt.", cut.Find(".e-dialog").TextContent);
            Assert.True(await SignsIn(ctx, user.Email, Password));

            cut.Find("#password").Change("Neu-Passw0rt");
            cut.Find("#password1").Change("Anders-Passw0rt");
            Click(cut, ".e-dialog .e-footer-content button", "OK");
            Assert.Contains("Passworte stimmen nicht überein.", cut.Find(".e-dialog").TextContent);
            Assert.True(await SignsIn(ctx, user.Email, Password));

            cut.Find("#password1").Change("Neu-Passw0rt");
            Click(cut, ".e-dialog .e-footer-content button", "OK");

            // After a valid change the dialog is gone, and only the new password signs in.
            Assert.Empty(cut.FindAll(".e-dialog"));
            Assert.True(await SignsIn(ctx, user.Email, "Neu-Passw0rt"));
            Assert.False(await SignsIn(ctx, user.Email, Password));
        }

        [Fact]
        public async Task A_created_user_is_listed_signs_in_and_has_the_chosen_role()
        {
            using var ctx = AdminContext();
            var email = Guid.NewGuid().ToString("N")[..10] + "@neu.example";
            var cut = ctx.Render<AspNetUserRolle>();

            Click(cut, "button.e-toolbar-item", "Benutzer erstellen");
            // Changing the radio with value Lehrer chooses that role for the new user.
            cut.FindAll("input[type=radio]").First(r => r.GetAttribute("value") == "Lehrer").Change("Lehrer");
            cut.Find("#username").Change(email);
            cut.Find("#password").Change("Lehrer-Passw0rt");
            cut.Find("#password1").Change("Lehrer-Passw0rt");
            Click(cut, ".e-dialog .e-footer-content button", "OK");

            Assert.Empty(cut.FindAll(".e-dialog"));
            Assert.Contains("Lehrer", Row(cut, email).TextContent);
            Assert.True(await SignsIn(ctx, email, "Lehrer-Passw0rt"));
            // The created user has exactly this one role.
            Assert.Equal(new[] { "Lehrer" }, await Identity(ctx, async users => await users.GetRolesAsync(await users.FindByNameAsync(email))));
        }

        [Theory]
        [InlineData(null, "Benutzer bereits vorhanden.")]
        [InlineData("kein-mail", "Benutzername ist ungültig (E-Mail Adresse)")]
        public async Task A_used_or_malformed_email_is_refused(string email, string message)
        {
            using var ctx = AdminContext();
            // In the null case an existing user's e-mail is given in upper case, so the duplicate
            // check must ignore case.
            email ??= (await NewUser(ctx, "Firma")).Email.ToUpperInvariant();
            // Neither refusal may add a user.
            var count = AspNetUsersController.GetAllData().Count;
            var cut = ctx.Render<AspNetUserRolle>();

            Click(cut, "button.e-toolbar-item", "Benutzer erstellen");
            cut.Find("#username").Change(email);
            cut.Find("#password").Change("Lehrer-Passw0rt");
            cut.Find("#password1").Change("Lehrer-Passw0rt");
            Click(cut, ".e-dialog .e-footer-content button", "OK");

            Assert.Contains(message, cut.Find(".e-dialog").TextContent);
            Assert.Equal(count, AspNetUsersController.GetAllData().Count);
        }

        [Fact]
        public async Task A_role_change_is_stored()
        {
            using var ctx = AdminContext();
            var user = await NewUser(ctx, "Firma");
            var cut = ctx.Render<AspNetUserRolle>();
            Assert.Contains("Firma", Row(cut, user.Email).TextContent);

            Row(cut, user.Email).QuerySelector("td").Click();
            Click(cut, "button.e-toolbar-item", "Edit");
            // The option with value 3 is expected to be Lehrer, as both assertions below check.
            cut.Find("select#RoleId").Change("3");
            Click(cut, "button.e-toolbar-item", "Update");

            Assert.Contains("Lehrer", Row(cut, user.Email).TextContent);
            Assert.Equal(new[] { "Lehrer" }, await Identity(ctx, async users => await users.GetRolesAsync(await users.FindByIdAsync(user.Id))));
        }

        // Radzen filters the rows (filter row, contains); clearing the filter shows the page's rows again.
        [Fact]
        public async Task The_filter_row_narrows_the_users_to_the_matching_ones()
        {
            using var ctx = AdminContext();
            var user = await NewUser(ctx, "Firma");
            await NewUser(ctx, "Firma");
            var cut = ctx.Render<AspNetUserRolle>();
            // The unfiltered row count is taken so that clearing the filter can be compared
            // against it.
            var rows = cut.FindAll("tr.rz-data-row").Count;

            // The first ten characters of the e-mail are its random part, so only this user can
            // match.
            cut.Find("input[aria-label^='Username filter']").Change(user.Email[..10]);
            Assert.Equal(new[] { user.Email }, cut.FindAll("tr.rz-data-row td:nth-child(2)").Select(td => td.TextContent.Trim()));

            cut.Find("input[aria-label^='Username filter']").Change("");
            Assert.Equal(rows, cut.FindAll("tr.rz-data-row").Count);
        }

        [Fact]
        public async Task UserRollen_lists_the_users_beside_the_roles()
        {
            using var ctx = AdminContext();
            var user = await NewUser(ctx, null);
            var cut = ctx.Render<UserRollen>();

            Assert.Contains(user.Email, cut.Find("#GridUser").TextContent);
            // Exactly the three roles, in this order.
            Assert.Equal(new[] { "Administrators", "Firma", "Lehrer" }, cut.FindAll("#GridRolle tr.rz-data-row").Select(r => r.TextContent.Trim()));
        }

        // Neither the password hashes of the sign-in users nor the passwords of the older user table are shown.
        [Theory]
        [InlineData(typeof(AspNetUsers))]
        [InlineData(typeof(AspNetUserRolle))]
        [InlineData(typeof(UserList))]
        public async Task No_user_list_shows_passwords(Type page)
        {
            using var ctx = AdminContext();
            await NewUser(ctx, "Firma");
            UserController.savedata(new BWPMModels.User { username = "klartext", passwort = "Klartext-Passw0rt" });
            // Renders the page type given by the theory through a render fragment, because the
            // type is only known at run time.
            var cut = ctx.Render(b => { b.OpenComponent(0, page); b.CloseComponent(); });

            Assert.NotEmpty(cut.FindAll("tr.rz-data-row"));
            var secrets = AspNetUsersController.GetAllData().Select(u => u.PasswordHash).Append("Klartext-Passw0rt");
            // The null check skips users without a hash, so no empty value is searched for in the
            // markup.
            Assert.DoesNotContain(secrets, secret => secret != null && cut.Markup.Contains(secret));
        }

        // A visitor without a stored user id and without claims.
        [Theory]
        [InlineData(typeof(AspNetUsers))]
        [InlineData(typeof(AspNetUserRolle))]
        [InlineData(typeof(UserRollen))]
        public void The_user_pages_render_for_a_visitor_without_claims(Type page)
        {
            using var ctx = AdminContext(null);
            var cut = ctx.Render(b => { b.OpenComponent(0, page); b.CloseComponent(); });
            // Even without claims, the page stores a UserID key.
            cut.WaitForAssertion(() => Assert.True(ctx.SessionStorage.Items.ContainsKey("UserID")));
        }

        [Fact]
        public void UserList_shows_no_grid_to_a_company()
        {
            using var ctx = AdminContext("Firma");
            Assert.Empty(ctx.Render<UserList>().FindAll(".e-grid"));
        }

        [Fact]
        public void UserList_adds_and_edits_a_row()
        {
            using var ctx = AdminContext();
            var name = "u" + Guid.NewGuid().ToString("N")[..8];
            var cut = ctx.Render<UserList>();

            Click(cut, "button.e-toolbar-item", "Add");
            // The user type is entered as the text 1 and read back as the number 1.
            cut.Find("#usertype").Change("1");
            cut.Find("#username").Change(name);
            cut.Find("#email").Change(name + "@alt.example");
            Click(cut, ".e-edit-dialog button", "Save");
            var added = UserController.GetAllData().Single(u => u.username == name);
            Assert.Equal((1, name + "@alt.example"), (added.usertype, added.email));

            // Edited right after the add, without a reload: the added row is changed, not copied.
            Row(cut, name).QuerySelector("input.e-checkselect").Change(true);
            Click(cut, "button.e-toolbar-item", "Edit");
            cut.Find("#email").Change(name + "@neu.example");
            Click(cut, ".e-edit-dialog button", "Save");

            var edited = UserController.GetAllData().Single(u => u.username == name);
            // The same ID shows the row was updated in place.
            Assert.Equal((added.ID, name + "@neu.example"), (edited.ID, edited.email));
            Assert.Contains(name + "@neu.example", Row(cut, name).TextContent);

            // Ticked again, as the grid keeps the row object from before the edit selected.
            Row(cut, name).QuerySelector("input.e-checkselect").Change(true);
            Click(cut, "button.e-toolbar-item", "Delete");
            // After Delete, GetAllData no longer returns a user with this name.
            Assert.DoesNotContain(UserController.GetAllData(), u => u.username == name);
        }
    }
}
