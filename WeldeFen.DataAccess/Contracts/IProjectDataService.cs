/*
 * Reads the Data records of a project by its Guid, and adds or updates one record at a time.
 */
using WeldeFen.Base.Db;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WeldeFen.DataAccess.Contracts;

public interface IProjectDataService : IDisposable
{
    Task<IEnumerable<Data>> GetProjectData(Guid Id);
    Task<bool> AddProjectDataAsync(Data data);
    Task<bool> UpdateProjectDataAsync(Data data);
}
