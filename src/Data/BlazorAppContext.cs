using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace BlazorApp.Data
{
    public class BlazorAppContext : IdentityDbContext<IdentityUser>
    {
        public BlazorAppContext(DbContextOptions<BlazorAppContext> options)
            : base(options)
        {
        }
    }
}
