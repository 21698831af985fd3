using System;
using System.Data.SqlClient;

namespace WeldeFen.DataAccess.Sql.Services
{
    /// <summary>
    /// SQL Server twin of the SQLite ProjectService: its queries on a SqlConnection. The foreign keys
    /// always hold here, so the delete needs no PRAGMA to take the project's members and data with it.
    /// </summary>
    public class ProjectService : Sqlite.Services.ProjectService
    {
        public ProjectService(string connectionString) : base(new SqlConnection(connectionString))
        {

        }

        protected override Query GetDeleteQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"DELETE FROM Project WHERE Id=@Id");
        }
    }
}
