/*
 * Handles user accounts across a remote and a local store. Lookups and authentication ask the
 * remote service and use the local one only when the remote call throws. Registration and password
 * changes go to the remote service first, log and ignore any exception, and then always run
 * locally, returning the local result.
 */
using WeldeFen.Base.Identity;
using WeldeFen.DataAccess.Contracts;
using WeldeFen.DataAccess.Sql.Services;
using WeldeFen.DataAccess.Sqlite.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess.Sync
{
    public class SyncUserService : IUserService
    {
        private readonly IUserService remoteUserService;
        private readonly IUserService localUserService;

        public SyncUserService(string remoteConnectionString, string localConnectionString)
        {
            this.remoteUserService = new SqlUserService(remoteConnectionString);
            this.localUserService = new SqliteUserService(localConnectionString);
        }
        public async Task<User> AuthenticateUserAsync(string userName, string password, bool requireHashing = true)
        {
            try
            {
                // Whatever the remote returns is final, including a non-matching result; the local
                // store is used only when this call throws, such as when the remote cannot be
                // reached.
                return await this.remoteUserService.AuthenticateUserAsync(userName, password, requireHashing);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while authenticating user remotely: " + ex.Message);
                return await this.localUserService.AuthenticateUserAsync(userName, password, requireHashing);
            }
        }

        public async Task<bool> CheckEmailExists(string userEmail)
        {
            try
            {
                return await this.remoteUserService.CheckEmailExists(userEmail);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while checking email remotely: " + ex.Message);
                return await this.localUserService.CheckEmailExists(userEmail);
            }
        }

        public async Task<bool> RegisterUserAsync(User user)
        {
            try
            {
                // Overwrites any caller-set Id before the remote call, so the remote and local
                // rows share one Id even when the remote insert throws.
                user.Id = Guid.NewGuid();
                await this.remoteUserService.RegisterUserAsync(user);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while registering user remotely: " + ex.Message);
            }
            // The local registration result is returned; a remote false or exception does not
            // change it.
            return await this.localUserService.RegisterUserAsync(user);
        }

        public async Task<bool> UpdateUserPasswordAsync(string userEmail, string newPassword)
        {
            try
            {
                // If this throws, only the local password changes, leaving the two stores with
                // different passwords for this email.
                await this.remoteUserService.UpdateUserPasswordAsync(userEmail, newPassword);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while updating user password remotely: " + ex.Message);
            }
            return await this.localUserService.UpdateUserPasswordAsync(userEmail, newPassword);
        }

        public async Task<IEnumerable<User>> GetAllUsersAsync()
        {
            try
            {
                // An empty remote list is returned as is, not merged with local users.
                return await this.remoteUserService.GetAllUsersAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while retrieving all users: " + ex.Message);
                return await this.localUserService.GetAllUsersAsync();
            }
        }

        public void Dispose()
        {
        }

        public async Task<User> GetUserByIdAsync(Guid id)
        {
            try
            {
                // Same remote-first rule: the local lookup runs only when this call throws.
                return await this.remoteUserService.GetUserByIdAsync(id);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while retrieving a user: " + ex.Message);
                return await this.localUserService.GetUserByIdAsync(id);
            }
        }
    }
}
