/*
 * Brings both databases' schemas up to date: the local SQLite migration always runs first, then
 * the SQL Server one only when a remote connection string is set.
 */
using WeldeFen.DataAccess.Contracts;
using WeldeFen.DataAccess.Sql;
using WeldeFen.DataAccess.Sqlite;

namespace WeldeFen.DataAccess.Sync
{
    public class SyncMigrationService : IMigrationService
    {
        private readonly string sqliteCon;
        private readonly string sqlConnectionString;
        /// <summary>
        /// Takes the local string first, unlike the Sync services' remote-then-local order.
        /// </summary>
        public SyncMigrationService(string sqliteCon, string sqlConnectionString)
        {
            this.sqliteCon = sqliteCon;
            this.sqlConnectionString = sqlConnectionString;
        }

        public void Run()
        {
            new SQLiteMigrationService(this.sqliteCon).Run();

            if (!string.IsNullOrEmpty(this.sqlConnectionString)) {

            new SqlServerMigrationService(this.sqlConnectionString).Run();
            }
        }
    }
}
