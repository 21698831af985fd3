/*
 * Adds user account operations on top of the generic base service. Login, email existence checks,
 * registration and password changes each run SQL built by derived classes. Reads and inserts reuse
 * the base Dapper helpers.
 */
using WeldeFen.Base.Db;
using WeldeFen.Base.Identity;
using WeldeFen.DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
namespace WeldeFen.DataAccess
{
    public abstract class UserBaseService : BaseService<User>, IUserService
    {
        protected abstract Query AuthenticateUserQuery(string userName, string password);
        protected abstract Query CheckEmailExistQuery(string email);
        protected abstract Query UpdatePasswordQuery(string email,string password);
        protected UserBaseService(IDbConnection dbConnection) : base(dbConnection)
        {
        }

        /// <summary>
        /// Returns default when no row matches the user name and password pair, which callers can
        /// treat as a failed login.
        /// </summary>
        public async Task<User> AuthenticateUserAsync(string userName, string password, bool requireHashing = true)
        {
            var query = AuthenticateUserQuery(userName, password);
            return await QueryFirstOrDefaultAsync(query);

        }

        /// <summary>
        /// The query must return a count as its scalar; for example, 1 gives true and 0 gives
        /// false.
        /// </summary>
        public async Task<bool> CheckEmailExists(string userEmail)
        {
            var query = CheckEmailExistQuery(userEmail);
            var count=await ExecuteScalarAsync<int>(query);
         return count>0?true:false;
        }

        /// <summary>
        /// Disposes the connection given at construction, so any later call on this service hits a
        /// disposed connection.
        /// </summary>
        public  void Dispose()
        {
           _connection.Dispose();
        }

        public async Task<IEnumerable<User>> GetAllUsersAsync()
        {
            return await GetAllAsync();

        }

        /// <summary>
        /// Assigns a new Guid before insert when the incoming user has no id yet.
        /// </summary>
        public async Task<bool> RegisterUserAsync(User user)
        {
            if (user.Id == Guid.Empty)
                user.Id = Guid.NewGuid();
            return await AddAsync(user);
        }

        /// <summary>
        /// True only if the update affected at least one row, so an email that matches no row gives
        /// false.
        /// </summary>
        public async Task<bool> UpdateUserPasswordAsync(string userEmail, string newPassword)
        {
            return await ExecuteAsync(UpdatePasswordQuery(userEmail, newPassword));
        }
        public async Task<User> GetUserByIdAsync(Guid id)
        {
            var query = GetByIdQuery(id);
            return await QueryFirstOrDefaultAsync(query);
        }
    }
}
