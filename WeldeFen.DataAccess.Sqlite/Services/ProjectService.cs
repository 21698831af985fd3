/*
 * Supplies the SQLite statements and parameter objects for the Project table to
 * ProjectBaseService, which receives the connection built from the connection string. Each
 * override returns a Query pairing SQL text with an object whose properties fill the @-named
 * parameters.
 */
using WeldeFen.Base.UserProject;
using System;
using System.Data;
using System.Data.SQLite;

namespace WeldeFen.DataAccess.Sqlite.Services
{
    public class ProjectService : ProjectBaseService
    {
        public ProjectService(string connectionString) : base(new SQLiteConnection(connectionString))
        {

        }

        /// <summary>
        /// Lets the SQL Server twin (011) run these queries on its own connection.
        /// </summary>
        protected ProjectService(IDbConnection dbConnection) : base(dbConnection)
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
            // SQLite leaves foreign key enforcement off on each new connection, so turning it on
            // in the same batch makes the delete honour any foreign keys that reference Project.
            return Query.New(new { Id = id }, $"PRAGMA foreign_keys = ON; DELETE FROM Project WHERE Id=@Id");
        }
        protected override Query GetInsertQuery(Project entity)
        {
            // Created is written only here; the update statement below leaves it alone, so the
            // creation time stays fixed after insert.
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
