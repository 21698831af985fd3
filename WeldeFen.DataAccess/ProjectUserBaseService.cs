/*
 * Manages project membership rows, where a ProjectUser record also serves as an invitation with an
 * accepted flag. Inviting inserts the row through the base insert, and accepting updates it
 * through a derived query. The lookups by user, by project or by acceptance state each return
 * ProjectUser lists built from derived SQL.
 */
using WeldeFen.Base.Project;
using WeldeFen.DataAccess.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess;

public abstract class ProjectUserBaseService : BaseService<ProjectUser>, IProjectUserService
{
    /// <summary>
    /// The query receives the invitation's (ProjectUser row) id and the accepted flag.
    /// </summary>
    protected abstract Query AcceptProjectInvitationQuery(Guid Id, bool invitationAccepted);
    /// <summary>
    /// Defaults to false, so callers who leave out the flag ask for invitations not yet accepted.
    /// </summary>
    protected abstract Query GetUserProjectInvitationsQuery(Guid userId, bool invitationAccepted=false);
    protected abstract Query GetProjectUsersAsyncQuery(Guid projectId);
    protected  abstract Query GetUserProjectsQuery(Guid Id);
    protected ProjectUserBaseService(IDbConnection dbConnection) : base(dbConnection)
    {
    }
    public async Task<bool> InviteUserToProjectAsync(ProjectUser projectuser)
    {
      return await AddAsync(projectuser);

    }

    /// <summary>
    /// Returns false when no row was affected, for example for an id that matches no invitation.
    /// </summary>
    public  async Task<bool> AcceptProjectInvitationAsync(Guid Id, bool invitationAccepted)
    {
        return await ExecuteAsync(AcceptProjectInvitationQuery(Id, invitationAccepted));
    }

    public async Task<IEnumerable<ProjectUser>> GetUserProjectInvitationsAsync(Guid userId, bool invitationAccepted = false)
    {
        var query = GetUserProjectInvitationsQuery(userId, invitationAccepted);
        return await QueryAsync(query);
    }

    /// <summary>
    /// Leaves the connection open.
    /// </summary>
    public void Dispose()
    {
    }

    public async Task<IEnumerable<ProjectUser>> GetProjectUsersAsync(Guid projectId)
    {
       
        var query = GetProjectUsersAsyncQuery(projectId);
       return await QueryAsync(query);
    }

    public async Task<IEnumerable<ProjectUser>> GetUserProjects(Guid Id)
    {
        var query = GetUserProjectsQuery(Id);
       return  await QueryAsync(query);
    }

    public async Task<bool> RemoveProjectUserAsync(Guid Id)
    {
        return await DeleteAsync(Id);
    }
}
