/*
 * Supplies the SQLite statements for the projectdata table, which stores a project's JSON data
 * along with who updated it last and when. ProjectDataBaseService receives the connection and the
 * returned Query objects. Rows are looked up by their own Id or by the project they belong to.
 */
using WeldeFen.Base.Db;
using System;
using System.Data;
using System.Data.SQLite;

namespace WeldeFen.DataAccess.Sqlite.Services
{
    public class SqliteProjectDataService : ProjectDataBaseService
    {
        public SqliteProjectDataService(string connectionstring) : base(new SQLiteConnection(connectionstring))
        {

        }

        /// <summary>
        /// Lets the SQL Server twin (011) run these queries on its own connection.
        /// </summary>
        protected SqliteProjectDataService(IDbConnection dbConnection) : base(dbConnection)
        {
        }

        protected override Query GetInsertQuery(Data entity)
        {
            // The entity must already carry its Id; nothing here generates one when it is empty.
            return Query.New(entity, $"INSERT INTO projectdata (Id,ProjectId, JsonData,LastUpdated,LastUpdatedBy) VALUES (@Id,@ProjectId, @JsonData,@LastUpdated,@LastUpdatedBy)");
        }

        protected override Query GetProjectDataQuery(Guid projectId)
        {
            // The parameter is named Id but holds a project id; SQLite matches projectid against
            // the ProjectId column because identifiers are case-insensitive.
            return Query.New(new { Id = projectId }, $"select * from projectdata where projectid=@Id");

        }

        protected override Query GetUpdateQuery(Data entity)
        {
            // ProjectId is rewritten too, so an update can move a row to another project.
            return Query.New(entity, $"UPDATE projectdata SET ProjectId = @ProjectId, JsonData = @JsonData,LastUpdated=@LastUpdated,LastUpdatedBy=@LastUpdatedBy WHERE Id = @Id");

        }

        protected override Query GetAllQuery()
        {
            return Query.New($"SELECT * FROM projectdata");
        }

        protected override Query GetByIdQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"SELECT * FROM projectdata WHERE Id=@Id");
        }

        protected override Query GetDeleteQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"DELETE FROM projectdata WHERE Id=@Id");
        }
    }
}
