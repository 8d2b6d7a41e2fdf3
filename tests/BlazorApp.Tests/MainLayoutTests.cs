/*
 * Renders the shared layout, the start page and the routed App through PageTestContext, either
 * signed in with one role or anonymous. Each test checks one thing the user sees: the menu text,
 * the links, where the start page redirects, the denial shown on protected pages, or the
 * stylesheet link a theme adds.
 */
using BlazorApp.Shared;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Radzen.Blazor;
using Xunit;

namespace BlazorApp.Tests
{
    public class MainLayoutTests
    {
        [Fact]
        public void A_company_user_sees_the_company_menu_and_Abmelden()
        {
            using var ctx = new PageTestContext("Firma");
            var menu = ctx.Render<MainLayout>().Find(".rz-panel-menu").TextContent;

            Assert.Contains("Berufsangebot", menu);
            Assert.Contains("Abmelden", menu);
            Assert.DoesNotContain("Anmelden", menu);
            // A company user must not see the pupil item, so the menu depends on the role and not
            // only on whether someone is signed in.
            Assert.DoesNotContain("Schüler / Berufswunsch", menu);
        }

        [Fact]
        public void An_anonymous_visitor_sees_sign_in_and_both_registrations()
        {
            using var ctx = new PageTestContext();
            // The href list is compared in order, so an anonymous visitor gets exactly these three
            // links and nothing else.
            var links = ctx.Render<MainLayout>().FindAll(".rz-panel-menu a").Select(a => a.GetAttribute("href")).ToList();

            Assert.Equal(new[] { "/identity/account/login", "/identity/account/registercompany", "/identity/account/registerteacher" }, links);
        }

        [Theory]
        [InlineData("Firma", "/Company/Dashboard")]
        [InlineData("Lehrer", "/Teacher/Dashboard")]
        [InlineData(null, "/")]
        public void The_start_page_sends_a_user_to_the_Uebersicht_of_their_role(string role, string path)
        {
            using var ctx = new PageTestContext(role);
            ctx.Render<BlazorApp.Pages.Index>();

            // bUnit's NavigationManager records the redirect; AbsolutePath drops the test host.
            // With no role the start page stays at "/".
            Assert.Equal(path, new Uri(ctx.Services.GetRequiredService<NavigationManager>().Uri).AbsolutePath);
        }

        // A visitor who is not signed in gets "Not authorized" in place of a company or teacher page, and a
        // company user in place of an administrator's page.
        [Theory]
        [InlineData(null, "/Company/Dashboard")]
        [InlineData(null, "/Company/Company")]
        [InlineData(null, "/Company/CompanyContact")]
        [InlineData(null, "/Company/Berufsangebot")]
        [InlineData(null, "/Company/Test")]
        [InlineData(null, "/Teacher/Dashboard")]
        [InlineData(null, "/Teacher/TeacherContact")]
        [InlineData(null, "/Teacher/TeacherStudent")]
        [InlineData("Firma", "/Admin/AspNetUsers/AspNetUserRolleList")]
        [InlineData("Firma", "/Admin/Anrede/AnredeList")]
        public void A_page_turns_away_a_user_without_its_rights(string role, string path)
        {
            using var ctx = new PageTestContext(role);
            // Navigating before App is rendered makes the router pick up this path on its first
            // render.
            ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(path);
            var app = ctx.Render<App>();

            // The denial can appear only after authorization has been checked asynchronously, so
            // the check is retried until the context's ten-second timeout.
            app.WaitForAssertion(() => Assert.Contains("Not authorized", app.Markup));
        }

        [Fact]
        public async Task Choosing_a_theme_puts_its_stylesheet_into_the_page()
        {
            using var ctx = new PageTestContext();
            var layout = ctx.Render<MainLayout>();
            // Before a theme is chosen the layout renders no link element.
            Assert.Empty(layout.FindAll("link"));

            // Raises the drop-down's Change callback with "dark" on the renderer's dispatcher
            // instead of clicking through the popup.
            await layout.InvokeAsync(() => layout.FindComponent<RadzenDropDown<string>>().Instance.Change.InvokeAsync("dark"));

            Assert.Equal("_content/Radzen.Blazor/css/dark.css", layout.Find("link").GetAttribute("href"));
        }
    }
}
