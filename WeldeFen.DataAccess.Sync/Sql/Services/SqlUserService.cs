using WeldeFen.Base.Identity;
using WeldeFen.DataAccess.Sqlite.Services;
using System;
using System.Data.SqlClient;

namespace WeldeFen.DataAccess.Sql.Services
{
    /// <summary>
    /// SQL Server twin of SqliteUserService: its queries on a SqlConnection, with the table name
    /// bracketed as [User] where the SQLite ones leave it bare (USER is a reserved word in T-SQL).
    /// </summary>
    public class SqlUserService : SqliteUserService
    {
        public SqlUserService(string connectionString) : base(new SqlConnection(connectionString))
        {

        }

        protected override Query GetAllQuery()
        {
            return Query.New($"SELECT * FROM [User]");
        }

        protected override Query GetByIdQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"SELECT * FROM [User] WHERE Id=@Id");
        }

        protected override Query GetDeleteQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"DELETE FROM [User] WHERE Id=@Id");
        }

        protected override Query GetInsertQuery(User entity)
        {
            return Query.New(entity, $"INSERT INTO [User] (Id, FirstName, LastName, Email, Password) VALUES (@Id, @FirstName, @LastName, @Email, @Password)");
        }

        protected override Query GetUpdateQuery(User entity)
        {
            return Query.New(entity, $"UPDATE [User] SET FirstName = @FirstName, LastName = @LastName, Email = @Email, Password = @Password WHERE Id = @Id");
        }
    }
}
