using WeldeFen.Base.Db;
using System;
using System.Data.SQLite;
using System.Data.SqlClient;

namespace WeldeFen.DataAccess.Sqlite.Services
{
    public class SqliteProjectDataService : ProjectDataBaseService
    {
        public SqliteProjectDataService(string connectionstring) : base(new SQLiteConnection(connectionstring))
        {

        }

        protected override Query GetInsertQuery(Data entity)
        {
            return Query.New(entity, $"INSERT INTO projectdata (Id,ProjectId, JsonData,LastUpdated,LastUpdatedBy) VALUES (@Id,@ProjectId, @JsonData,@LastUpdated,@LastUpdatedBy)");
        }

        protected override Query GetProjectDataQuery(Guid guid)
        {
            return Query.New(new { Id = guid }, $"select * from projectdata where projectid=@Id");

        }

        protected override Query GetUpdateQuery(Data entity)
        {
            return Query.New(entity, $"UPDATE projectdata SET ProjectId = @ProjectId, JsonData = @JsonData,LastUpdated=@LastUpdated,LastUpdatedBy=@LastUpdatedBy WHERE Id = @Id");

        }
    }
}
