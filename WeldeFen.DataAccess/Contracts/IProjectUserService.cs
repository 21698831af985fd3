/*
 * Project membership records: inviting a user, accepting or declining an invitation by record id,
 * and listing invitations, a project's users or a user's projects; invitations are listed as
 * unaccepted unless asked otherwise.
 */
using WeldeFen.Base.Project;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess.Contracts;

public interface IProjectUserService : IDisposable
{
    Task<bool> InviteUserToProjectAsync(ProjectUser projectuser);
    Task<bool> AcceptProjectInvitationAsync(Guid Id, bool invitationAccepted);
    Task<IEnumerable<ProjectUser>> GetUserProjectInvitationsAsync(Guid userId, bool invitationAccepted = false);
    Task<IEnumerable<ProjectUser>> GetProjectUsersAsync(Guid projectId);
    Task<IEnumerable<ProjectUser>> GetUserProjects(Guid Id);
    Task<bool> RemoveProjectUserAsync(Guid Id);
}
