using BlazorApp.Data;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

// The tests share one database and the process's current directory, so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BlazorApp.Tests
{
    /// <summary>
    /// A fresh SQLite database made by BlazorAppContext.CreateDatabase, as Program.cs makes it (the Identity tables by EF Core's
    /// EnsureCreated, then Database/schema.sql), in a temporary directory with an appsettings.json
    /// naming it. That directory is the current directory while the tests run, because
    /// Helper/dbhelper reads appsettings.json from there. Use it through [Collection(TestDatabase.Collection)].
    /// </summary>
    public class TestDatabase : IDisposable
    {
        public const string Collection = "Database";
        public const string ConnectionString = "Data Source=BlazorApp.db";
        public string Directory { get; } = Path.Combine(Path.GetTempPath(), "BlazorApp.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string previousDirectory = Environment.CurrentDirectory;

        public TestDatabase()
        {
            System.IO.Directory.CreateDirectory(Directory);
            File.WriteAllText(Path.Combine(Directory, "appsettings.json"),
                "{ \"ConnectionStrings\": { \"BlazorAppContextConnection\": \"" + ConnectionString + "\" } }");
            Environment.CurrentDirectory = Directory;
            var options = new DbContextOptionsBuilder<BlazorAppContext>().UseSqlite(ConnectionString).Options;
            using var context = new BlazorAppContext(options);
            context.CreateDatabase(Path.Combine(AppContext.BaseDirectory, "Database", "schema.sql"));
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            SqliteConnection.ClearAllPools();
            System.IO.Directory.Delete(Directory, true);
        }
    }

    [CollectionDefinition(TestDatabase.Collection)]
    public class TestDatabaseCollection : ICollectionFixture<TestDatabase>
    {
    }
}
