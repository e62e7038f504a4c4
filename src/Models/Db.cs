using System.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Synoro.Models
{
    /// <summary>
    /// The site's database: SQLite through the connection string "Db".
    /// </summary>
    public class Db : DbContext
    {
        public DbSet<AbstractPage> AbstractPages { get; set; }
        public DbSet<ActionPage> ActionPages { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<OutEmail> OutEmails { get; set; }

        // Runs once, before the first context: the system libsqlite3, and the tables.
        static Db()
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
            using (var db = new Db())
                db.Database.EnsureCreated();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            options.UseSqlite(ConfigurationManager.ConnectionStrings["Db"].ConnectionString);
        }
    }
}
