/*
 * Builds and runs the Blazor Server app. Identity keeps users and roles in the EF Core context on
 * SQLite, an SMTP sender is built from the Appsettings section, and the Radzen and app services
 * are scoped per circuit. The database is created from Database/schema.sql before the pipeline
 * starts serving.
 */
using BlazorApp.Data;
using BlazorApp.Helper;
using BlazorApp.Shared;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.UI.Services;
using Microsoft.EntityFrameworkCore;
using Radzen;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddDbContext<BlazorAppContext>(options =>
    options.UseSqlite(builder.Configuration.GetConnectionString("BlazorAppContextConnection")));
builder.Services.AddDefaultIdentity<IdentityUser>(options => options.SignIn.RequireConfirmedAccount = false)
    .AddRoles<IdentityRole>()
    .AddEntityFrameworkStores<BlazorAppContext>();

var mail = builder.Configuration.GetSection("Appsettings");
// The factory runs lazily, so a missing or malformed SmtpPort or SmtpEnableSSL throws on the first
// IEmailSender request, not at startup.
builder.Services.AddTransient<IEmailSender>(_ => new EmailSender(mail["SmtpHost"], int.Parse(mail["SmtpPort"]),
    bool.Parse(mail["SmtpEnableSSL"]), mail["SmtpUser"], mail["SmtpPassword"]));

builder.Services.AddRazorPages();
builder.Services.AddServerSideBlazor();
builder.Services.AddHttpContextAccessor();
builder.Services.AddBlazoredSessionStorage();
builder.Services.AddScoped<DialogService>();
builder.Services.AddScoped<NotificationService>();
builder.Services.AddScoped<TooltipService>();
builder.Services.AddScoped<ContextMenuService>();
builder.Services.AddScoped<MenuService>();
builder.Services.AddScoped<ThemeState>();
builder.Services.AddScoped<ExampleService>();

var app = builder.Build();

// A scope is created because the DbContext is registered as scoped and is resolved here outside
// any request.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<BlazorAppContext>()
        .CreateDatabase(Path.Combine(app.Environment.ContentRootPath, "Database", "schema.sql"));
}

app.UseStaticFiles();
app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();

app.MapRazorPages();
app.MapBlazorHub();
app.MapFallbackToPage("/_Host");

app.Run();

public partial class Program { }
