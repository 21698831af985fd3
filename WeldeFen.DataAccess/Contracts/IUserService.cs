/*
 * User accounts: register, check whether an e-mail is taken, authenticate, change a password by
 * e-mail, and fetch users; sign-in reads a null AuthenticateUserAsync result as failure.
 */
using WeldeFen.Base.Identity;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess.Contracts;

public interface IUserService : IDisposable
{
    Task<User> AuthenticateUserAsync(string userName, string password, bool requireHashing = true);
    Task<bool> CheckEmailExists(string userEmail);
    Task<bool> RegisterUserAsync(User user);
    Task<bool> UpdateUserPasswordAsync(string userEmail, string newPassword);
    Task<IEnumerable<User>> GetAllUsersAsync();
    Task<User> GetUserByIdAsync(Guid id);
}
