using WeldeFen.Base.UserProject;
using System;
using System.Data.SqlClient;

namespace WeldeFen.DataAccess.Sql.Services
{
    /// <summary>
    /// SQL Server twin of the SQLite ProjectService; the foreign keys always hold here, so the
    /// delete needs no PRAGMA to take the project's members and data with it.
    /// </summary>
    public class ProjectService : ProjectBaseService
    {
        public ProjectService(string connectionString) : base(new SqlConnection(connectionString))
        {

        }

        protected override Query GetAllQuery()
        {
            return Query.New($"SELECT * FROM Project");
        }

        protected override Query GetByIdQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"SELECT * FROM Project WHERE Id=@Id");
        }

        protected override Query GetDeleteQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"DELETE FROM Project WHERE Id=@Id");
        }
        protected override Query GetInsertQuery(Project entity)
        {
            return Query.New(entity, $"INSERT INTO Project (Id, Name, OwnerId, Customer, Created) VALUES (@Id, @Name, @OwnerId, @Customer, @Created)");
        }

        protected override Query GetUpdateQuery(Project entity)
        {
            return Query.New(entity, $"UPDATE Project SET Name = @Name, OwnerId = @OwnerId, Customer = @Customer WHERE Id = @Id");
        }

        public override Query GetProjectByNameQuery(string projectName)
        {
            return Query.New(new { Name = projectName }, $"SELECT * FROM Project WHERE Name = @Name");
        }

    }
}
