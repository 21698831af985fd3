using Dapper;
using WeldeFen.DataAccess.Contracts;
using System.Data.SqlClient;
using System.IO;

namespace WeldeFen.DataAccess.Sql
{
    /// <summary>
    /// Makes or upgrades the central SQL Server database by running the shipped T-SQL schema script
    /// (SqlServerSchema.sql, embedded in this assembly).
    /// </summary>
    public class SqlServerMigrationService : IMigrationService
    {
        private readonly string connectionString;

        public SqlServerMigrationService(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void Run()
        {
            using var stream = typeof(SqlServerMigrationService).Assembly.GetManifestResourceStream("SqlServerSchema.sql");
            using var reader = new StreamReader(stream);
            using var connection = new SqlConnection(this.connectionString);
            connection.Execute(reader.ReadToEnd());
        }
    }
}
