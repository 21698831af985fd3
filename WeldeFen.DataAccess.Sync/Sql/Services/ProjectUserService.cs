using System.Data.SqlClient;

namespace WeldeFen.DataAccess.Sql.Services
{
    /// <summary>
    /// SQL Server twin of the SQLite ProjectUserService: the same queries on a SqlConnection.
    /// </summary>
    public class ProjectUserService : Sqlite.Services.ProjectUserService
    {
        public ProjectUserService(string connectionString) : base(new SqlConnection(connectionString))
        {

        }
    }
}
