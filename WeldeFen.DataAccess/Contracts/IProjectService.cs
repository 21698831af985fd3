/*
 * Stores projects: add, update, delete, list all, or find one by name; the plug-in's OpenProject
 * reads a null result as no project of that name.
 */
using WeldeFen.Base.UserProject;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess.Contracts;

public interface IProjectService : IDisposable
{
    Task<bool> AddProjectAsync(Project proj);
    Task<bool> DeleteProjectAsync(Project project);
    Task<IEnumerable<Project>> GetProjectsAsync();
    Task<bool> UpdateProjectAsync(Project proj);
    Task<Project> GetProjectByNameAsync(string projectName);
}
