/*
 * Adapts the generic base service to projects. Each IProjectService method forwards to the
 * matching base operation, and only the lookup by name needs a further query from derived classes.
 */
using WeldeFen.Base.Db;
using WeldeFen.Base.UserProject;
using WeldeFen.DataAccess.Contracts;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess;

public abstract class ProjectBaseService : BaseService<Project>, IProjectService
{
    /// <summary>
    /// Its result runs through QueryFirstOrDefaultAsync, so only the first matching project is
    /// returned.
    /// </summary>
    public abstract Query GetProjectByNameQuery(string projectName);
    protected ProjectBaseService(IDbConnection dbConnection) : base(dbConnection)
    {
    }
    public async Task<bool> AddProjectAsync(Project proj)
    {
      return  await AddAsync(proj);
    }

    /// <summary>
    /// Only the project's Id is used to build the delete query.
    /// </summary>
    public async  Task<bool> DeleteProjectAsync(Project project)
    {
      return await  DeleteAsync(project.Id);
    }

    /// <summary>
    /// Empty on purpose: this service leaves the shared connection open, unlike
    /// the user and data services.
    /// </summary>
    public void Dispose()
    {
        
    }

    public async Task<IEnumerable<Project>> GetProjectsAsync()
    {
        return await GetAllAsync();
    }

    public async Task<bool> UpdateProjectAsync(Project proj)
    {
        return await UpdateAsync(proj);
    }

    /// <summary>
    /// Returns default when no project has that name.
    /// </summary>
    public async Task<Project> GetProjectByNameAsync(string projectName)
    {
        var query = GetProjectByNameQuery(projectName);
        return await QueryFirstOrDefaultAsync(query);
    }
}
