using WeldeFen.DataAccess.Sqlite.Services;
using System.Data.SqlClient;

namespace WeldeFen.DataAccess.Sql.Services
{
    /// <summary>
    /// SQL Server twin of SqliteProjectDataService: the same queries on a SqlConnection.
    /// </summary>
    public class SqlProjectDataService : SqliteProjectDataService
    {
        public SqlProjectDataService(string connectionstring) : base(new SqlConnection(connectionstring))
        {

        }
    }
}
