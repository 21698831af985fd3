/*
 * Supplies the SQLite statements for the User table to UserBaseService, which receives the
 * connection. Besides the usual get, insert, update and delete by Id, it builds queries that look
 * users up by email. The table name appears as [User] in the email queries and as bare User
 * elsewhere; the square brackets only quote the identifier, so both refer to the same table.
 */
using WeldeFen.Base.Identity;
using System;
using System.Data;
using System.Data.SQLite;

namespace WeldeFen.DataAccess.Sqlite.Services
{
    public class SqliteUserService : UserBaseService
    {
        public SqliteUserService(string connectionString) : base(new SQLiteConnection(connectionString))
        {

        }

        /// <summary>
        /// Lets the SQL Server twin (011) run these queries on its own connection.
        /// </summary>
        protected SqliteUserService(IDbConnection dbConnection) : base(dbConnection)
        {
        }

        protected override Query AuthenticateUserQuery(string userName, string password)
        {
            // The userName argument is compared with the Email column, and the password is
            // compared for exact equality with the stored value.
            return Query.New(new { Username = userName, Password=password }, $"SELECT * FROM [User] WHERE Email = @Username AND Password=@Password");
        }
        protected override Query CheckEmailExistQuery(string email)
        {
            // Returns a single count, so a result above zero means the email is already in use.
            return Query.New(new { Email = email }, "SELECT COUNT(*) FROM [User] WHERE Email = @Email");

        }

        protected override Query UpdatePasswordQuery(string email, string password)
        {
            // The row is found by email, so every row holding that email gets the new password.
            return Query.New(new { Email = email, Password = password }, "UPDATE [User] SET Password = @Password WHERE Email = @Email");
        }

        protected override Query GetAllQuery()
        {
            return Query.New($"SELECT * FROM User");
        }

        protected override Query GetByIdQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"SELECT * FROM User WHERE Id=@Id");
        }

        protected override Query GetDeleteQuery(Guid id)
        {
            return Query.New(new { Id = id }, $"DELETE FROM User WHERE Id=@Id");
        }

        protected override Query GetInsertQuery(User entity)
        {
            return Query.New(entity, $"INSERT INTO User (Id, FirstName, LastName, Email, Password) VALUES (@Id, @FirstName, @LastName, @Email, @Password)");
        }

        protected override Query GetUpdateQuery(User entity)
        {
            // Password is part of every update, so the entity must hold the value that should stay
            // stored.
            return Query.New(entity, $"UPDATE User SET FirstName = @FirstName, LastName = @LastName, Email = @Email, Password = @Password WHERE Id = @Id");
        }

    }
}
