/*
 * Keeps projects in a remote and a local store behind one IProjectService. Reads ask the remote
 * service first and fall back to the local one only when the remote call throws. Writes try the
 * remote service, log any exception to the console and go on. They then always write locally and
 * return the local result, so a remote outage never blocks a write.
 */
using WeldeFen.Base.UserProject;
using WeldeFen.DataAccess.Contracts;
using WeldeFen.DataAccess.Sql.Services;
using WeldeFen.DataAccess.Sqlite.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeFen.EntityFramework.Repository.Services
{
    public class SyncProjectService : IProjectService, IDisposable
    {
        private readonly IProjectService _remoteProjectService;
        private readonly IProjectService _localProjectService;

        public SyncProjectService(string remoteConnectionString, string localConnectionString)
        {
            _remoteProjectService = new DataAccess.Sql.Services.ProjectService(remoteConnectionString);
            _localProjectService = new DataAccess.Sqlite.Services.ProjectService(localConnectionString);
        }

        public async Task<IEnumerable<Project>> GetProjectsAsync()
        {
            try
            {
                // Any result the remote returns, even an empty list, is final; only an exception
                // makes the local store answer.
                return await _remoteProjectService.GetProjectsAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while retrieving projects remotely: " + ex.Message);
                return await _localProjectService.GetProjectsAsync();
            }
        }

        public async Task<bool> DeleteProjectAsync(Project project)
        {
            try
            {
                await _remoteProjectService.DeleteProjectAsync(project);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while deleting project remotely: " + ex.Message);
            }
            // The remote outcome is discarded: the caller sees only whether the local delete
            // succeeded.
            return await _localProjectService.DeleteProjectAsync(project);
        }

        public async Task<bool> AddProjectAsync(Project proj)
        {
            try
            {
                // Any Id the caller set is replaced. The Guid is assigned before the remote call,
                // so even when that call throws the local insert receives the same Id.
                proj.Id = Guid.NewGuid();
                await _remoteProjectService.AddProjectAsync(proj);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while adding project remotely: " + ex.Message);
            }
            return await _localProjectService.AddProjectAsync(proj);
        }

        public async Task<bool> UpdateProjectAsync(Project proj)
        {
            try
            {
                await _remoteProjectService.UpdateProjectAsync(proj);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while updating project remotely: " + ex.Message);
            }
            // Runs after the remote attempt whatever its outcome, so the local copy is updated
            // even when the remote one is not.
            return await _localProjectService.UpdateProjectAsync(proj);
        }

        public async Task<Project> GetProjectByNameAsync(string projectName)
        {
            try
            {
                return await _remoteProjectService.GetProjectByNameAsync(projectName);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error while retrieving project by name remotely: " + ex.Message);
                return await _localProjectService.GetProjectByNameAsync(projectName);
            }
        }

        /// <summary>
        /// The local service stays undisposed if the first one throws.
        /// </summary>
        public void Dispose()
        {
            _remoteProjectService.Dispose();
            _localProjectService.Dispose();
        }
    }
}
