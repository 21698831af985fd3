using Dapper;
using WeldeFen.DataAccess.Contracts;
using System.Data.SQLite;
using System.IO;

namespace WeldeFen.DataAccess.Sqlite
{
    /// <summary>
    /// Makes or upgrades the local project database by running the shipped schema script
    /// (SqliteSchema.sql, embedded in this assembly).
    /// </summary>
    public class SQLiteMigrationService : IMigrationService
    {
        private readonly string connectionString;

        public SQLiteMigrationService(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void Run()
        {
            using var stream = typeof(SQLiteMigrationService).Assembly.GetManifestResourceStream("SqliteSchema.sql");
            using var reader = new StreamReader(stream);
            using var connection = new SQLiteConnection(this.connectionString);
            connection.Execute(reader.ReadToEnd());
        }
    }
}
