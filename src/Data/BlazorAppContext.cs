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

        /// <summary>
        /// Creates the database when it does not exist yet: EF Core's Identity tables, then the
        /// program's tables, views and rows from the given schema.sql.
        /// </summary>
        public void CreateDatabase(string schemaFile)
        {
            if (Database.EnsureCreated())
            {
                var connection = Database.GetDbConnection();
                connection.Open();
                using var command = connection.CreateCommand();
                command.CommandText = File.ReadAllText(schemaFile);
                command.ExecuteNonQuery();
            }
        }

        // The controllers also read the Identity tables through Helper/dbhelper, which types values by
        // the declared column type (bit → bool) and compares text case-insensitively, as SQL Server did.
        protected override void OnModelCreating(ModelBuilder builder)
        {
            base.OnModelCreating(builder);
            foreach (var property in builder.Model.GetEntityTypes().SelectMany(t => t.GetProperties()))
            {
                if (property.ClrType == typeof(bool))
                    property.SetColumnType("bit");
                if (property.ClrType == typeof(string))
                    property.SetCollation("NOCASE");
            }
        }
    }
}
