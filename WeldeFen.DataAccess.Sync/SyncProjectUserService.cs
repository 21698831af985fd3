/*
 * Manages project memberships and invitations across a remote and a local store. Queries try the
 * remote service and fall back to the local one only when it throws. Changes go to the remote
 * service first, with any exception logged to the console and swallowed. They are then always
 * applied locally, and the local result is what the caller gets. The two stores can thus drift
 * apart when the remote is unreachable.
 */
using WeldeFen.Base.Identity;
using WeldeFen.Base.Project;
using WeldeFen.DataAccess.Contracts;
using WeldeFen.DataAccess.Sql.Services;
using WeldeFen.DataAccess.Sqlite.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess.Sync
{
    public class SyncProjectUserService : IProjectUserService, IDisposable
    {
        private readonly IProjectUserService _remoteProjectUserService;
        private readonly IProjectUserService _localProjectUserService;

        public SyncProjectUserService(string remoteConnectionString, string localConnectionString)
        {
            // Each instance builds and owns both inner services from the given connection strings.
            _remoteProjectUserService = new Sql.Services.ProjectUserService(remoteConnectionString);
            _localProjectUserService = new Sqlite.Services.ProjectUserService(localConnectionString);
        }

        public async Task<bool> InviteUserToProjectAsync(ProjectUser projectUser)
        {
            try
            {
                // The remote bool is ignored; a false here is not logged and does not stop the
                // local write.
                await _remoteProjectUserService.InviteUserToProjectAsync(projectUser);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while inviting user to project remotely: " + ex.Message);
            }
            return await _localProjectUserService.InviteUserToProjectAsync(projectUser);
        }

        public async Task<bool> AcceptProjectInvitationAsync(Guid Id, bool invitationAccepted)
        {
            try
            {
                await _remoteProjectUserService.AcceptProjectInvitationAsync(Id, invitationAccepted);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while accepting project invitation remotely: " + ex.Message);
            }
            // Applied locally after the remote attempt, so the local record changes even if the
            // remote one did not.
            return await _localProjectUserService.AcceptProjectInvitationAsync(Id, invitationAccepted);
        }

        /// <summary>
        /// invitationAccepted defaults to false and is passed unchanged to whichever store answers.
        /// </summary>
        public async Task<IEnumerable<ProjectUser>> GetUserProjectInvitationsAsync(Guid userId, bool invitationAccepted = false)
        {
            try
            {
                return await _remoteProjectUserService.GetUserProjectInvitationsAsync(userId, invitationAccepted);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while retrieving user project invitations remotely: " + ex.Message);
                return await _localProjectUserService.GetUserProjectInvitationsAsync(userId, invitationAccepted);
            }
        }

        /// <summary>
        /// The local service is not disposed if the first call throws.
        /// </summary>
        public void Dispose()
        {
            _remoteProjectUserService.Dispose();
            _localProjectUserService.Dispose();
        }

        public async Task<IEnumerable<ProjectUser>> GetProjectUsersAsync(Guid projectId)
        {
            try
            {
                // A remote result, even an empty one, is returned as is; the local store is
                // consulted only when this call throws.
                return await _remoteProjectUserService.GetProjectUsersAsync(projectId);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while retrieving user project invitations remotely: " + ex.Message);
                return await _localProjectUserService.GetProjectUsersAsync(projectId);
            }
        }

        public async Task<IEnumerable<ProjectUser>> GetUserProjects(Guid Id)
        {
            try
            {
                return await _remoteProjectUserService.GetUserProjects(Id);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while retrieving user projects remotely: " + ex.Message);
                return await _localProjectUserService.GetUserProjects(Id);
            }
        }

        public async Task<bool> RemoveProjectUserAsync(Guid Id)
        {
            try
            {
                // Removal is attempted remotely first; if it throws, the local row is still
                // removed, leaving the remote copy in place.
                await _remoteProjectUserService.RemoveProjectUserAsync(Id);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while removing project user remotely: " + ex.Message);
            }
            return await _localProjectUserService.RemoveProjectUserAsync(Id);
        }
    }
}
