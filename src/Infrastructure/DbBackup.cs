using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Synoro.Models;

namespace Synoro.Infrastructure
{
    /// <summary>
    /// Keeps one copy of the database in a file beside it, named as the database plus ".bak".
    /// </summary>
    public static class DbBackup
    {
        public static void Backup()
        {
            Copy(false);
        }

        public static void Restore()
        {
            Copy(true);
        }

        static void Copy(bool restore)
        {
            using (var db = new Db())
            {
                var main = (SqliteConnection)db.Database.GetDbConnection();
                main.Open();
                // Read-only, so a restore with no backup fails instead of creating an empty one.
                using (var bak = new SqliteConnection("Data Source=" + main.DataSource + ".bak" + (restore ? ";Mode=ReadOnly" : "")))
                {
                    bak.Open();
                    if (restore)
                        bak.BackupDatabase(main);
                    else
                        main.BackupDatabase(bak);
                }
            }
        }
    }
}
